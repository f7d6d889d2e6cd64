/*
 * A document node holding a context that supplies its name table, namespace manager, element
 * factory and document creation. It makes elements, attributes, comments and other nodes owned by
 * itself. It finds nodes either by scanning its direct children or through cursors it creates. The
 * form accessors act on the first child only when that child is an InputElement.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Dom;
using LanvoDex.General.Paper.Dom.Iterator;

internal class DocumentNode : DomNode, INodeFactory, IAttributeResolver
{
    #region Fields

    /// <summary>
    /// Every factory and lookup reads this context. The constructor stores it without a check, and
    /// GetNameTable reads it right away, so a null context fails during construction.
    /// </summary>
    private DocumentContext3 context;

    /// <summary>
    /// These names are added to the context's name table in the constructor, so equal strings share
    /// one atomized instance. titleText and altText are never assigned there and stay null.
    /// </summary>
    internal readonly string namespaceUri;
    internal readonly string prefix;
    internal readonly string localName;
    internal readonly string nodeName;
    internal readonly string baseUri;
    internal readonly string textContent;
    internal readonly string xmlLang;
    internal string idValue;
    internal string className;
    internal string styleValue;
    internal string titleText;
    internal string altText;
    internal string typeName;
    internal string nameValue;

    /// <summary>
    /// isReady backs IsFrozen. address backs both Value and ReadValue.
    /// </summary>
    private bool isReady;
    private string address;
    private ChildList childNodes;
    private DomNode parentNode;

    #endregion

    #region ctor

    protected internal DocumentNode(DocumentContext3 context)
    {
        // The context must be assigned before GetNameTable is read on the next line, because that
        // property reads it.
        this.context = context;

        var nt = GetNameTable;

        nodeName = nt.Add(PdfNamedAction.b("", 15));
        localName = nt.Add(PdfNamedAction.b("", 15));
        prefix = nt.Add(PdfNamedAction.b("", 15));
        xmlLang = nt.Add(PdfNamedAction.b("", 15));
        namespaceUri = nt.Add(PdfNamedAction.b("", 15));
        textContent = nt.Add(PdfNamedAction.b("", 15));
        nameValue = nt.Add(PdfNamedAction.b("", 15));
        typeName = nt.Add(PdfNamedAction.b("", 15));
        className = nt.Add(PdfNamedAction.b("", 15));
        idValue = nt.Add(PdfNamedAction.b("", 15));
        styleValue = nt.Add(PdfNamedAction.b("", 15));
    }

    #endregion

    #region Properties

    internal XmlNameTable GetNameTable
    {
        get { return context.NameTable; }
    }

    public XmlNamespaceManager GetNamespaceManager
    {
        get { return context.NamespaceManager; }
    }

    /// <summary>
    /// Returns the first direct child whose kind is DocumentType, cast to ElementNode. It is null
    /// when there is no such child or the cast fails.
    /// </summary>
    public ElementNode GetContentNode
    {
        get { return FindAncestor(NodeType.DocumentType) as ElementNode; }
    }

    public DocumentContext3 GetOwner
    {
        get { return context; }
    }

    /// <summary>
    /// Despite its name, this only walks the direct children from FirstChild along NextSibling and
    /// returns the first of the requested kind. It never climbs to parent nodes.
    /// </summary>
    protected virtual DomNode FindAncestor(NodeType type)
    {
        var node = FirstChild;

        while (node != null)
        {
            if (node.Kind == type)
            {
                return node;
            }

            node = node.NextSibling;
        }

        return null;
    }

    /// <summary>
    /// Runs a cursor from FirstChild with show mask 1 and a name filter, and returns the first node
    /// it yields if that node is an ElementNode2.
    /// </summary>
    protected virtual ElementNode2 SelectSingle(string address)
    {
        ICursor cursor = ((INodeFactory)this).CreateCursor(FirstChild, 1, new NameNodeFilter(address), false);
        return cursor.Next() as ElementNode2;
    }

    /// <summary>
    /// Tries the name-filtered cursor search first, then falls back to the first direct child of
    /// kind Element.
    /// </summary>
    public ElementNode2 FindElement
    {
        get
        {
            var e = SelectSingle(PdfNamedAction.b("", 2));

            if (e != null)
            {
                return e;
            }

            return FindAncestor(NodeType.Element) as ElementNode2;
        }
    }

    /// <summary>
    /// Only a first child that is an InputElement counts. The accessors below return null or false,
    /// or do nothing, in every other case.
    /// </summary>
    internal InputElement GetElement
    {
        get { return FirstChild as InputElement; }
    }

    public string GetInnerText
    {
        // Always null for a document node.
        get { return null; }
    }

    public string GetElementText
    {
        get
        {
            var element = GetElement;

            if (element != null)
            {
                return element.Text;
            }

            return null;
        }
    }

    public bool IsChecked
    {
        get
        {
            var element = GetElement;

            if (element != null)
            {
                // Checked means the element's CheckedState equals a fixed string. It is false when
                // there is no input element.
                return element.CheckedState == PdfNamedAction.b("", 1);
            }

            return false;
        }
    }

    public void SetChecked(bool value)
    {
        var element = GetElement;

        if (element != null)
        {
            element.SetCheckedState(value ? PdfNamedAction.b("", 13) : PdfNamedAction.b("", 13));
        }
    }

    public string GetElementValue
    {
        get
        {
            var element = GetElement;

            if (element != null)
            {
                return element.Value;
            }

            return null;
        }
    }

    public void SetElementValue(string value)
    {
        var element = GetElement;

        if (element != null)
        {
            element.SetValue(value);
        }
    }

    /// <summary>
    /// A plain flag that nothing in this class reads.
    /// </summary>
    public bool IsFrozen
    {
        get { return this.isReady; }
        set { this.isReady = value; }
    }

    /// <summary>
    /// The getter is public and the setter internal. ReadValue returns the same field.
    /// </summary>
    public string Value
    {
        get { return this.address; }
        internal set { this.address = value; }
    }

    /// <summary>
    /// Created on first access and kept after that, so callers never get null.
    /// </summary>
    public ChildList ChildNodes
    {
        get
        {
            if (childNodes == null)
            {
                childNodes = new ChildList();
            }

            return childNodes;
        }
    }

    #endregion

    #region Factories

    /// <summary>
    /// Splits the qualified name into prefix and local part, then creates a new element with no
    /// namespace URI instead of searching.
    /// </summary>
    public ElementNode2 SelectByQualifiedName(string name)
    {
        string prefixPart, namePart;
        DomNode.SplitQualifiedName(name, out prefixPart, out namePart);
        return CreateElement(prefixPart, namePart, null);
    }

    /// <summary>
    /// Uses the context's ElementFactory when one is set, otherwise a plain ElementNode2. Either
    /// way the ElementData names this document as owner.
    /// </summary>
    public virtual ElementNode2 CreateElement(string prefixPart, string namePart, string uri)
    {
        if (context.ElementFactory != null)
        {
            return context.ElementFactory.Create(new ElementData(prefixPart, namePart, uri, this), this);
        }

        return new ElementNode2(new ElementData(prefixPart, namePart, uri, this), this);
    }

    public DocumentFragmentNode CreateFragment()
    {
        return new DocumentFragmentNode(this);
    }

    public CommentNode CreateComment(string data)
    {
        return new CommentNode(data, this);
    }

    public DocumentTypeNode CreateDocumentType(string name)
    {
        return new DocumentTypeNode(name, this);
    }

    public EntityNode CreateEntity(string name)
    {
        return new EntityNode(name, this);
    }

    public PrefixedNode CreatePrefixedNode(string target, string data)
    {
        return new PrefixedNode(target, data, this);
    }

    /// <summary>
    /// The namespace URI stays an empty string. CreateAttributeWithValue and
    /// CreateAttributeFromName pass the caller's URI instead.
    /// </summary>
    public AttributeBuilder CreateNamedAttribute(string name)
    {
        string prefixPart = String.Empty;
        string namePart = String.Empty;
        string uri = String.Empty;
        DomNode.SplitQualifiedName(name, out prefixPart, out namePart);
        return BuildAttribute(prefixPart, namePart, uri);
    }

    public AttributeBuilder CreateAttributeWithValue(string uri, string name)
    {
        string prefixPart = String.Empty;
        string namePart = String.Empty;
        DomNode.SplitQualifiedName(name, out prefixPart, out namePart);
        return BuildAttribute(prefixPart, namePart, uri);
    }

    /// <summary>
    /// When the context has an ElementFactory, the builder's value is set to what the factory
    /// creates from the same ElementData. Otherwise the builder is returned as constructed.
    /// </summary>
    public AttributeBuilder BuildAttribute(string prefixPart, string namePart, string uri)
    {
        var data = new ElementData(prefixPart, namePart, uri, this);
        var attribute = new AttributeBuilder(data, this);

        if (context.ElementFactory != null)
        {
            attribute.SetValue(context.ElementFactory.Create(data));
        }

        return attribute;
    }

    public CharacterDataNode CreateCharacterData(string data)
    {
        return new CharacterDataNode(data, this);
    }

    public InputElement CreateElementNode(string prefixPart, string namePart, string uri)
    {
        return new InputElement(prefixPart, namePart, uri, this);
    }

    public ElementNode CreateNodeWithNamespace(string name, string publicId, string systemId, string subset)
    {
        return new ElementNode(name, publicId, systemId, subset, this);
    }

    /// <summary>
    /// Each selection is a NodeSelection over this document. The attribute variants differ only in
    /// the Any or All filter option.
    /// </summary>
    public NodeSet SelectDescendants(string name)
    {
        return new NodeSelection(this, name);
    }

    public NodeSet SelectDescendantsByNames(IEnumerable<string> names)
    {
        return new NodeSelection(this, names);
    }

    protected NodeSet SelectByAttributes(IDictionary<string, IEnumerable<KeyValuePair<string, string>>> attributes)
    {
        return new NodeSelection(this, attributes, AttributeFilterOptions.Any);
    }

    protected NodeSet SelectByAllAttributes(IDictionary<string, IEnumerable<KeyValuePair<string, string>>> attributes)
    {
        return new NodeSelection(this, attributes, AttributeFilterOptions.All);
    }

    /// <summary>
    /// Sets this document as the node's owner and returns that same node instance.
    /// </summary>
    public DomNode AdoptChild(DomNode node, bool deep)
    {
        node.CloneNode(deep);
        node.SetOwner(this);
        return node;
    }

    /// <summary>
    /// The prefix-to-URI binding is pushed in a new scope only while the element is created and
    /// popped afterwards, so it does not stay in the namespace manager.
    /// </summary>
    public ElementNode2 SelectInNamespace(string uri, string name)
    {
        string prefixPart, namePart;
        DomNode.SplitQualifiedName(name, out prefixPart, out namePart);
        GetNamespaceManager.PushScope();
        GetNamespaceManager.AddNamespace(prefixPart, uri);
        var element = CreateElement(prefixPart, namePart, uri);
        GetNamespaceManager.PopScope();
        return element;
    }

    public AttributeBuilder CreateAttributeFromName(string uri, string name)
    {
        string prefixPart, namePart;
        DomNode.SplitQualifiedName(name, out prefixPart, out namePart);
        return BuildAttribute(prefixPart, namePart, uri);
    }

    public NodeSet SelectByNameAndValue(string name, string value)
    {
        return new NodeSelection(this, name, value);
    }

    /// <summary>
    /// Gets the enumerator from OwnerDocument, rooted at this node, and disposes it through using.
    /// It returns the first match if that match is an ElementNode2.
    /// </summary>
    public ElementNode2 SelectFirstMatch(string name)
    {
        using (NodeCursor cursor = ((INodeFactory)OwnerDocument).CreateNodeEnumerator(this, 1, new NameEqualsMatcher(name), false))
        {
            return cursor.NextNode() as ElementNode2;
        }
    }

    /// <summary>
    /// Does nothing here, and subclasses may override it.
    /// </summary>
    public virtual void Normalize()
    {
    }

    #endregion

    public override string ReadValue
    {
        get { return this.address; }
    }

    public override string NodeName
    {
        get { return nodeName; }
    }

    public override NodeType Kind
    {
        get { return NodeType.Document; }
    }

    /// <summary>
    /// Builds a fresh document through the owner context from this node's namespace URI, node name
    /// and content node, then copies Value. The deep flag is not read here.
    /// </summary>
    public override DomNode CloneNode(bool deep)
    {
        var doc = GetOwner.CreateDocument(NamespaceUri, NodeName, GetContentNode);
        doc.Value = Value;
        return doc;
    }

    /// <summary>
    /// SelectSingle reaches this explicit implementation through its INodeFactory cast.
    /// </summary>
    ICursor INodeFactory.CreateCursor(DomNode root, int whatToShow, INodeFilter filter, bool expand)
    {
        return new NodeCursor2(root, whatToShow, filter, expand);
    }

    NodeCursor INodeFactory.CreateNodeEnumerator(DomNode root, int whatToShow, INodeFilter filter, bool expand)
    {
        return new NodeEnumeratorImpl(root, whatToShow, filter, expand);
    }

    internal override DomNode Parent
    {
        get { return parentNode; }
        set { parentNode = value; }
    }

    /// <summary>
    /// Always null, and ResolveAttribute delegates here, so attribute resolution on a document node
    /// never finds anything.
    /// </summary>
    public AttributeNode FindAttribute(string name)
    {
        return null;
    }

    AttributeNode IAttributeResolver.ResolveAttribute(string name)
    {
        return this.FindAttribute(name);
    }
}
