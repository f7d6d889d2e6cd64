/*
 * Represents the root of a DOM tree and acts as the factory for each node kind, creating every
 * node bound to this document. The name table, the namespace manager and the Owner factory all
 * come from the NamespaceContext passed in. When that context has an Owner, element and attribute
 * creation go through the Owner instead of direct construction. Lookups walk children by kind or
 * use the walkers this class supplies through its explicit DocumentContext implementation.
 * Version, encoding and standalone values are read and written through a CheckableNode only when
 * it is the first child.
 */
using System.Collections.Generic;
using System.Xml;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Dom;
using LanvoDex.General.Paper.Dom.Iterator;

internal class DocumentNode : DomNode, DocumentContext, IDocumentNode {
    /// <summary>
    /// Source of the name table, the namespace manager, the Owner factory and the CreateDocument
    /// call used by CloneNode.
    /// </summary>
    private NamespaceContext context;
    /// <summary>
    /// Interned at construction and returned by Name.
    /// </summary>
    private string documentName;
    /// <summary>
    /// Interned in the context's name table at construction. XmlNameTable.Add returns one shared
    /// instance for equal strings, so these names can be compared by reference.
    /// </summary>
    private string internedName1;
    private string internedName2;
    private string internedName3;
    private string internedName4;
    private string internedName5;
    private string internedName6;
    private string internedName7;
    private string internedName8;
    private string internedName9;
    private string internedName10;
    private bool allowEmpty;
    /// <summary>
    /// Backing value for both BaseUri and Namespace; it is set only through SetNamespace.
    /// </summary>
    private string baseUri;
    private AttributeCollection attributes;
    private DomNode parentNode;

    /// <summary>
    /// The context must not be null, because the constructor reads its NameTable at once.
    /// </summary>
    protected internal DocumentNode(NamespaceContext context) {
        this.context = context;
        XmlNameTable nameTable = NameTable;
        documentName = nameTable.Add(PdfNamedAction.b("", 19));
        internedName1 = nameTable.Add(PdfNamedAction.b("", 19));
        internedName2 = nameTable.Add(PdfNamedAction.b("", 19));
        internedName3 = nameTable.Add(PdfNamedAction.b("", 19));
        internedName4 = nameTable.Add(PdfNamedAction.b("", 19));
        internedName5 = nameTable.Add(PdfNamedAction.b("", 19));
        internedName6 = nameTable.Add(PdfNamedAction.b("", 19));
        internedName7 = nameTable.Add(PdfNamedAction.b("", 19));
        internedName8 = nameTable.Add(PdfNamedAction.b("", 19));
        internedName9 = nameTable.Add(PdfNamedAction.b("", 19));
        internedName10 = nameTable.Add(PdfNamedAction.b("", 19));
    }

    internal XmlNameTable NameTable {
        get { return context.NameTable; }
    }

    public XmlNamespaceManager NamespaceManager {
        get { return context.NamespaceManager; }
    }

    /// <summary>
    /// Returns the document-type child, not an element. It is null when no child of that kind is
    /// found or when that child is not a DocumentTypeNode.
    /// </summary>
    public DocumentTypeNode RootElement {
        get { return FindChild(NodeType.DocumentType) as DocumentTypeNode; }
    }

    public NamespaceContext Context {
        get { return context; }
    }

    protected virtual DomNode FindChild(NodeType kind) {
        // Starts at FirstChild and follows PreviousSibling links, returning the first node of the
        // requested kind, or null when none matches.
        for (DomNode node = FirstChild; node != null; node = node.PreviousSibling) {
            if (node.Kind == kind) {
                return node;
            }
        }
        return null;
    }

    protected virtual ElementNode2 FindElement(string name) {
        // The cast selects this class's explicit CreateReverseWalker. The as cast turns a match
        // that is not an ElementNode2 into null.
        NodeIterator iterator = ((DocumentContext) this).CreateReverseWalker(FirstChild, 1, new NameMatcher(name), false);
        return iterator.Ascend() as ElementNode2;
    }

    public ElementNode2 FindFirstElement {
        get {
            // Tries one fixed element name first, then falls back to the first child of Element
            // kind.
            ElementNode2 element = FindElement(PdfNamedAction.b("", 7));
            if (element != null) {
                return element;
            }
            return FindChild(NodeType.Element) as ElementNode2;
        }
    }

    /// <summary>
    /// Does not search: it splits the name into prefix and local name and creates a new element
    /// with a null namespace URI.
    /// </summary>
    public ElementNode2 FindQualifiedElement(string qualifiedName) {
        string prefix, localName;
        DomNode.SplitName(qualifiedName, out prefix, out localName);
        return CreateElement(prefix, localName, (string) null);
    }

    public virtual ElementNode2 CreateElement(string prefix, string localName, string namespaceUri) {
        // With an Owner, construction is handed to it; on both paths the element is bound to this
        // document.
        if (context.Owner != null) {
            return context.Owner.Create(new NamespaceBinding(prefix, localName, namespaceUri, this), this);
        }
        return new ElementNode2(new NamespaceBinding(prefix, localName, namespaceUri, this), this);
    }

    public FragmentNode CreateCursor() {
        return new FragmentNode(this);
    }

    public TextNode CreateTextNode(string text) {
        return new TextNode(text, this);
    }

    public CommentNode CreateCommentNode(string text) {
        return new CommentNode(text, this);
    }

    public CDataNode CreateCDataNode(string text) {
        return new CDataNode(text, this);
    }

    public AttributeNode CreateAttribute(string name, string value) {
        return new AttributeNode(name, value, this);
    }

    public AttributeWrapper CreateQualifiedAttribute(string qualifiedName) {
        // These starting values are overwritten by SplitName's out parameters. Only namespaceUri
        // stays empty, so the attribute is created with no namespace.
        string prefix = string.Empty;
        string localName = string.Empty;
        string namespaceUri = string.Empty;
        DomNode.SplitName(qualifiedName, out prefix, out localName);
        return CreateAttributeNode(prefix, localName, namespaceUri);
    }

    public AttributeWrapper CreateAttributeWithNamespace(string namespaceUri, string qualifiedName) {
        string prefix = string.Empty;
        string localName = string.Empty;
        DomNode.SplitName(qualifiedName, out prefix, out localName);
        return CreateAttributeNode(prefix, localName, namespaceUri);
    }

    public AttributeWrapper CreateAttributeNode(string prefix, string localName, string namespaceUri) {
        NamespaceBinding binding = new NamespaceBinding(prefix, localName, namespaceUri, this);
        AttributeWrapper attribute = new AttributeWrapper(binding, this);
        // The wrapper is always built here; when an Owner exists, the object it creates from the
        // same binding is attached to the wrapper.
        if (context.Owner != null) {
            attribute.Attach(context.Owner.Create(binding));
        }
        return attribute;
    }

    public EntityReference2 CreateEntityReference(string name) {
        return new EntityReference2(name, this);
    }

    public CheckableNode CreateNamedNode(string version, string encoding, string standalone) {
        return new CheckableNode(version, encoding, standalone, this);
    }

    public DocumentTypeNode CreateDocumentType(string name, string publicId, string systemId, string internalSubset) {
        return new DocumentTypeNode(name, publicId, systemId, internalSubset, this);
    }

    /// <summary>
    /// Each overload makes this node the root of a NodeSelection. The two filter overloads differ
    /// only in whether any or all of the attribute pairs must match.
    /// </summary>
    public INodeList SelectNodes(string name) {
        return new NodeSelection((DomNode) this, name);
    }

    public INodeList SelectNodes(IEnumerable<string> names) {
        return new NodeSelection((DomNode) this, names);
    }

    protected INodeList SelectAnyNodesByFilter(IDictionary<string, IEnumerable<KeyValuePair<string, string>>> filter) {
        return new NodeSelection((DomNode) this, filter, AttributeFilterOptions.Any);
    }

    protected INodeList SelectAllNodesByFilter(IDictionary<string, IEnumerable<KeyValuePair<string, string>>> filter) {
        return new NodeSelection((DomNode) this, filter, AttributeFilterOptions.All);
    }

    /// <summary>
    /// The node passed in is reparented under this document and then returned.
    /// </summary>
    public DomNode AdoptNode(DomNode node, bool deep) {
        node.CloneNode(deep);
        node.SetParentNode((DomNode) this);
        return node;
    }

    public ElementNode2 CreateElementInScope(string namespaceUri, string qualifiedName) {
        string prefix, localName;
        DomNode.SplitName(qualifiedName, out prefix, out localName);
        // The prefix mapping lives in a fresh scope only while the element is created. It is then
        // popped, so later lookups through NamespaceManager do not see it.
        NamespaceManager.PushScope();
        NamespaceManager.AddNamespace(prefix, namespaceUri);
        ElementNode2 element = CreateElement(prefix, localName, namespaceUri);
        NamespaceManager.PopScope();
        return element;
    }

    public AttributeWrapper CreateQualifiedAttributeNode(string namespaceUri, string qualifiedName) {
        string prefix, localName;
        DomNode.SplitName(qualifiedName, out prefix, out localName);
        return CreateAttributeNode(prefix, localName, namespaceUri);
    }

    public INodeList SelectNodes(string namespaceUri, string localName) {
        return new NodeSelection((DomNode) this, namespaceUri, localName);
    }

    public ElementNode2 SelectFirstElement(string name) {
        // Uses the owner document's walker rather than this instance's own, and disposes the
        // source once Load has returned.
        using (IDocumentSource source = ((DocumentContext) OwnerDocument).CreateWalker(this, 1, new NameEnumerator(name), false)) {
            return source.Load() as ElementNode2;
        }
    }

    /// <summary>
    /// The first child is treated as the declaration node holding version, encoding and standalone.
    /// When it is some other node, the getters below return null or false and the setters do
    /// nothing.
    /// </summary>
    internal CheckableNode GetNativeNode {
        get { return FirstChild as CheckableNode; }
    }

    /// <summary>
    /// Always null, unlike BaseUri, which returns the stored value.
    /// </summary>
    public string BaseUri4 {
        get { return null; }
    }

    public string NodeValue2 {
        get {
            CheckableNode node = GetNativeNode;
            if (node != null) {
                return node.Version;
            }
            return null;
        }
    }

    public bool IsChecked {
        get {
            CheckableNode node = GetNativeNode;
            if (node != null) {
                // True only when Standalone equals one fixed string.
                return node.Standalone == PdfNamedAction.b("", 5);
            }
            return false;
        }
    }

    public void SetChecked(bool value) {
        CheckableNode node = GetNativeNode;
        if (node != null) {
            node.Standalone = value ? PdfNamedAction.b("", 3) : PdfNamedAction.b("", 3);
        }
    }

    public string ItemValue {
        get {
            CheckableNode node = GetNativeNode;
            if (node != null) {
                return node.Encoding;
            }
            return null;
        }
    }

    public void SetItemValue(string value) {
        CheckableNode node = GetNativeNode;
        if (node != null) {
            node.Encoding = value;
        }
    }

    public bool AllowEmpty {
        get { return allowEmpty; }
    }

    public void SetAllowEmpty(bool value) {
        allowEmpty = value;
    }

    public string Namespace {
        get { return baseUri; }
    }

    internal void SetNamespace(string value) {
        baseUri = value;
    }

    public AttributeCollection Attributes3 {
        get {
            // Created on first access, so Attributes3 never returns null.
            if (attributes == null) {
                attributes = new AttributeCollection();
            }
            return attributes;
        }
    }

    public virtual void Reset() {
    }

    public override string BaseUri {
        get { return baseUri; }
    }

    public override string Name {
        get { return documentName; }
    }

    public override NodeType NodeKind {
        get { return NodeType.Document; }
    }

    /// <summary>
    /// Builds the copy through the context's CreateDocument from this document's LocalName, Name
    /// and RootElement, then copies the stored base URI.
    /// </summary>
    public override DomNode CloneNode(bool deep) {
        DocumentNode clone = Context.CreateDocument(LocalName, Name, RootElement);
        clone.SetNamespace(Namespace);
        return clone;
    }

    /// <summary>
    /// These explicit implementations are reached through DocumentContext casts in FindElement and
    /// SelectFirstElement. Each call returns a new walker.
    /// </summary>
    NodeIterator DocumentContext.CreateReverseWalker(DomNode root, int mode, MatchRule rule, bool includeSelf) {
        return new ReverseNodeWalker(root, mode, rule, includeSelf);
    }

    IDocumentSource DocumentContext.CreateWalker(DomNode root, int mode, MatchRule rule, bool includeSelf) {
        return new NodeWalker(root, mode, rule, includeSelf);
    }

    /// <summary>
    /// Backed by the parentNode field.
    /// </summary>
    internal override DomNode ParentNode2 {
        get { return parentNode; }
        set { parentNode = value; }
    }

    /// <summary>
    /// Always returns null, whatever the event type.
    /// </summary>
    public IDomEvent CreateEvent(string eventType) {
        return null;
    }
}
