/*
 * Represents a document node that builds and finds the nodes of its own tree. The XmlContext given
 * to the constructor is the shared state: it supplies the name table, the namespace manager and an
 * optional Resolver. When a Resolver is set, element creation and attribute setup go through it
 * instead of through plain constructors. Lookups either walk the direct children by node type or
 * use the query objects this class hands out through its explicit IRecordFactory implementation.
 * Target, Standalone and Data all work on the first child, and only while that child is a
 * NamedElement.
 */
using System.Collections.Generic;
using System.Xml;

internal partial class DomDocument : DocumentNode2, IRecordFactory, INavigable
{
    protected internal DomDocument(XmlContext context)
    {
        // This must be assigned first, because NameTable reads its table from this context;
        // setting up the atoms before this assignment would dereference a null field.
        this.document = context;
        System.Xml.XmlNameTable xmlNameTable = this.NameTable;
        int num = 5;
        // Each Add returns the table's single stored instance of that string, so these atom fields
        // can later be compared by reference with names taken from the same table.
        this.nameAtomAlpha = xmlNameTable.Add(LanvoDex.Actions.PdfNamedAction.b("", num));
        this.nameAtomBravo = xmlNameTable.Add(LanvoDex.Actions.PdfNamedAction.b("", num));
        this.nameAtomCharlie = xmlNameTable.Add("http://www.w3.org/XML/1998/namespace");
        this.nameAtomDelta = xmlNameTable.Add("");
        this.nameAtomEcho = xmlNameTable.Add("base");
        this.nameAtomFoxtrot = xmlNameTable.Add("id");
        this.nameAtomGolf = xmlNameTable.Add("lang");
        this.nameAtomHotel = xmlNameTable.Add("name");
        this.nameAtomIndia = xmlNameTable.Add("space");
        this.nameAtomJuliet = xmlNameTable.Add("version");
        this.nameAtomKilo = xmlNameTable.Add("preserve");
    }

    internal System.Xml.XmlNameTable NameTable
    {
        get
        {
            return this.document.__n5feceb66ffc86f38d952786c();
        }
    }

    public System.Xml.XmlNamespaceManager NamespaceManager
    {
        get
        {
            return this.document.NamespaceManager;
        }
    }

    public DocumentTypeNode DocumentType
    {
        get
        {
            // Returns the first direct child of type DocumentType, or null when there is none or
            // it is not a DocumentTypeNode.
            return this.FindChild(LanvoDex.General.Paper.Dom.NodeType.DocumentType) as DocumentTypeNode;
        }
    }

    public XmlContext Document
    {
        get
        {
            return this.document;
        }
    }

    /// <summary>
    /// Only direct children are walked, first to last through sibling links, and the walk stops at
    /// the first match; descendants are never searched, and null comes back when nothing matches or
    /// there are no children.
    /// </summary>
    protected virtual DocumentNode2 FindChild(LanvoDex.General.Paper.Dom.NodeType nodeType)
    {
        DocumentNode2 child = this.GetFirstChild();
        while (child != null)
        {
            if (child.GetNodeType() == nodeType)
            {
                return child;
            }
            child = child.GetNextSibling();
        }
        return null;
    }

    protected virtual ElementNode FindChildElement(string name)
    {
        // The interface cast is needed because the factory method is implemented explicitly
        // further down and so is not reachable through this directly; it yields an
        // ElementQueryImpl that starts at the first child with a NameSelector for the given name.
        ElementQuery query = ((IRecordFactory)this).__n5feceb66ffc86f38d952786c(this.GetFirstChild(), 1, new NameSelector(name), false);
        // The as cast turns a missing or non-element result into null instead of throwing.
        return query.__n2c624232cdd221771294dfbb() as ElementNode;
    }

    public ElementNode RootElement
    {
        get
        {
            // A child found by name is preferred; only when none matches does the lookup fall back
            // to the first direct child of type Element, and the result is null when both fail.
            ElementNode element = this.FindChildElement(LanvoDex.Actions.PdfNamedAction.b("", 13));
            if (element != null)
            {
                return element;
            }
            return this.FindChild(LanvoDex.General.Paper.Dom.NodeType.Element) as ElementNode;
        }
    }

    public ElementNode SelectElementByQName(string qualifiedName)
    {
        string prefix;
        string localName;
        // The qualified name is split into prefix and local name, and the element is then built
        // through CreateElement with a null namespace URI, so a Resolver, when set, still produces
        // it.
        DocumentNode2.__nb1556dea32e9d0cdbfed038f(qualifiedName, out prefix, out localName);
        return this.CreateElement(prefix, localName, null);
    }

    public virtual ElementNode CreateElement(string prefix, string localName, string namespaceUri)
    {
        // With a Resolver on the context, creation is handed to it with the same QualifiedName and
        // owner; without one, a plain ElementNode is created, so what callers receive depends on
        // whether a Resolver is set.
        if (this.document.Resolver != null)
        {
            return this.document.Resolver.__n5feceb66ffc86f38d952786c(new QualifiedName(prefix, localName, namespaceUri, this), this);
        }
        return new ElementNode(new QualifiedName(prefix, localName, namespaceUri, this), this);
    }

    public ChildNodeList ChildNodes()
    {
        return new ChildNodeList(this);
    }

    public CommentNode CreateComment(string data)
    {
        return new CommentNode(data, this);
    }

    public TextNode CreateTextNode(string data)
    {
        return new TextNode(data, this);
    }

    public CDataNode CreateCDataSection(string data)
    {
        return new CDataNode(data, this);
    }

    public NotationNode CreateNotation(string name, string value)
    {
        return new NotationNode(name, value, this);
    }

    public AttributeNode CreateAttribute(string qualifiedName)
    {
        string name = string.Empty;
        string supplementalName = string.Empty;
        // Unlike CreateNamespacedAttribute, this method uses string.Empty as the namespace URI,
        // not null, and does not derive it from the prefix.
        string namespaceURI = string.Empty;
        DocumentNode2.__nb1556dea32e9d0cdbfed038f(qualifiedName, out name, out supplementalName);
        return this.BuildAttribute(name, supplementalName, namespaceURI);
    }

    public AttributeNode CreateNamespacedAttribute(string namespaceUri, string qualifiedName)
    {
        string name = string.Empty;
        string supplementalName = string.Empty;
        DocumentNode2.__nb1556dea32e9d0cdbfed038f(qualifiedName, out name, out supplementalName);
        return this.BuildAttribute(name, supplementalName, namespaceUri);
    }

    public AttributeNode BuildAttribute(string prefix, string localName, string namespaceUri)
    {
        // The same QualifiedName instance goes to the new attribute and, when a Resolver is set,
        // to the Resolver, whose result is passed to the attribute's ixi method; without a
        // Resolver that step is skipped.
        QualifiedName qualifiedName = new QualifiedName(prefix, localName, namespaceUri, this);
        AttributeNode attribute = new AttributeNode(qualifiedName, this);
        if (this.document.Resolver != null)
        {
            attribute.ixi(this.document.Resolver.__n5feceb66ffc86f38d952786c(qualifiedName));
        }
        return attribute;
    }

    public EntityReferenceNode CreateEntityReference(string name)
    {
        return new EntityReferenceNode(name, this);
    }

    public NamedElement CreateProcessingInstruction(string name, string value, string tag)
    {
        return new NamedElement(name, value, tag, this);
    }

    public DocumentTypeNode CreateDocumentType(string name, string publicId, string systemId, string internalSubset)
    {
        return new DocumentTypeNode(name, publicId, systemId, internalSubset, this);
    }

    public NodeIterable SelectNodesByName(string name)
    {
        return new NodeIterator(this, name);
    }

    public NodeIterable SelectNodesByNames(IEnumerable<string> names)
    {
        return new NodeIterator(this, names);
    }

    protected NodeIterable SelectNodesByAnyAttribute(IDictionary<string, IEnumerable<KeyValuePair<string, string>>> attributes)
    {
        return new NodeIterator(this, attributes, LanvoDex.General.Paper.Dom.Iterator.AttributeFilterOptions.Any);
    }

    protected NodeIterable SelectNodesByAllAttributes(IDictionary<string, IEnumerable<KeyValuePair<string, string>>> attributes)
    {
        return new NodeIterator(this, attributes, LanvoDex.General.Paper.Dom.Iterator.AttributeFilterOptions.All);
    }

    public DocumentNode2 AdoptNode(DocumentNode2 node, bool deep)
    {
        node.__nb1556dea32e9d0cdbfed038f(deep);
        // Returns the very node instance the caller passed in, with this document set as its
        // parent.
        node.SetParentNode(this);
        return node;
    }

    public ElementNode CreateElementNS(string namespaceUri, string qualifiedName)
    {
        string prefix;
        string localName;
        DocumentNode2.__nb1556dea32e9d0cdbfed038f(qualifiedName, out prefix, out localName);
        // The prefix-to-URI mapping lives in a fresh scope only while CreateElement runs, where a
        // Resolver consulting NamespaceManager could see it; PopScope then removes it and leaves
        // the manager as it was.
        this.NamespaceManager.PushScope();
        this.NamespaceManager.AddNamespace(prefix, namespaceUri);
        ElementNode result = this.CreateElement(prefix, localName, namespaceUri);
        this.NamespaceManager.PopScope();
        return result;
    }

    public AttributeNode CreateAttributeNS(string namespaceUri, string qualifiedName)
    {
        string name;
        string supplementalName;
        DocumentNode2.__nb1556dea32e9d0cdbfed038f(qualifiedName, out name, out supplementalName);
        // Same steps as CreateNamespacedAttribute: split the name, then call BuildAttribute with
        // the caller's namespace URI unchanged.
        return this.BuildAttribute(name, supplementalName, namespaceUri);
    }

    public NodeIterable SelectNodesByQualifiedName(string first, string second)
    {
        return new NodeIterator(this, first, second);
    }

    public ElementNode FindFirstElement(string name)
    {
        // The cursor starts at this node itself, not at its first child as FindChildElement does,
        // and it uses a NameMatcher; the object returned by GetOwnerDocument must implement
        // IRecordFactory, or the cast throws InvalidCastException.
        IRecordCursor cursor = ((IRecordFactory)this.GetOwnerDocument()).__n6b86b273ff34fce19d6b804e(this, 1, new NameMatcher(name), false);
        try
        {
            return cursor.__nb17ef6d19c7a5b1ee83b907c() as ElementNode;
        }
        finally
        {
            // The finally block disposes the cursor once the first result is taken, whether or not
            // reading that result throws.
            if (cursor != null)
            {
                cursor.Dispose();
            }
        }
    }

    internal NamedElement GetProcessingInstruction()
    {
        // Only the first child is examined; if it is any other kind of node, Target, Standalone
        // and Data all behave as if there were no instruction.
        return this.GetFirstChild() as NamedElement;
    }

    public string NamespaceUri
    {
        get
        {
            return null;
        }
    }

    public string Target
    {
        get
        {
            NamedElement instruction = this.GetProcessingInstruction();
            if (instruction != null)
            {
                return instruction.Name;
            }
            return null;
        }
    }

    public bool Standalone
    {
        get
        {
            NamedElement instruction = this.GetProcessingInstruction();
            if (instruction != null)
            {
                // Standalone is true only when Value equals this exact string, and it is false
                // when there is no instruction.
                return instruction.Value == LanvoDex.Actions.PdfNamedAction.b("", 15);
            }
            return false;
        }
        set
        {
            NamedElement instruction = this.GetProcessingInstruction();
            // With no NamedElement as the first child, the setter does nothing.
            if (instruction != null)
            {
                instruction.Value = value ? LanvoDex.Actions.PdfNamedAction.b("", 4) : LanvoDex.Actions.PdfNamedAction.b("", 4);
            }
        }
    }

    public string Data
    {
        get
        {
            NamedElement instruction = this.GetProcessingInstruction();
            if (instruction != null)
            {
                // The getter reads the instruction's Tag, while the setter hands the value to the
                // instruction's __nb1556dea32e9d0cdbfed038f method; with no instruction, the
                // getter returns null and the setter does nothing.
                return instruction.Tag;
            }
            return null;
        }
        set
        {
            NamedElement instruction = this.GetProcessingInstruction();
            if (instruction != null)
            {
                instruction.__nb1556dea32e9d0cdbfed038f(value);
            }
        }
    }

    public bool IsTracking
    {
        get
        {
            return this.isTracking;
        }
        set
        {
            this.isTracking = value;
        }
    }

    public string LocalName
    {
        get
        {
            return this.localName;
        }
        internal set
        {
            this.localName = value;
        }
    }

    public NodeCache Cache
    {
        get
        {
            // The cache is created on the first read, and the same instance is returned after
            // that.
            if (this.cache == null)
            {
                this.cache = new NodeCache();
            }
            return this.cache;
        }
    }

    public virtual void Close()
    {
    }

    public override string GetBaseUri()
    {
        // The base URI is the same localName field that LocalName exposes, so setting LocalName
        // changes what this method returns.
        return this.localName;
    }

    public override string __nb1556dea32e9d0cdbfed038f()
    {
        // Returns the first atom stored by the constructor; the copy method below passes this
        // value on to the new document.
        return this.nameAtomAlpha;
    }

    public override LanvoDex.General.Paper.Dom.NodeType Kind
    {
        get
        {
            return LanvoDex.General.Paper.Dom.NodeType.Document;
        }
    }

    public override DocumentNode2 __nb1556dea32e9d0cdbfed038f(bool deep)
    {
        // The copy is built by the context's factory from this document's namespace URI, the atom
        // returned above and the current DocumentType node; LocalName is then copied, so the copy
        // reports the same base URI.
        DomDocument copy = this.Document.__n5feceb66ffc86f38d952786c(this.GetNamespaceUri(), this.__nb1556dea32e9d0cdbfed038f(), this.DocumentType);
        copy.LocalName = this.LocalName;
        return copy;
    }

    ElementQuery IRecordFactory.__n5feceb66ffc86f38d952786c(DocumentNode2 node, int depth, IRecordKey key, bool includeSelf)
    {
        // Both factory methods take the same arguments and differ only in what they build: this
        // one the ElementQueryImpl used by FindChildElement, the next the disposable NodeQueryImpl
        // cursor used by FindFirstElement.
        return new ElementQueryImpl(node, depth, key, includeSelf);
    }

    IRecordCursor IRecordFactory.__n6b86b273ff34fce19d6b804e(DocumentNode2 node, int depth, IRecordKey key, bool includeSelf)
    {
        return new NodeQueryImpl(node, depth, key, includeSelf);
    }

    internal override DocumentNode2 Parent
    {
        get
        {
            // The parent is stored in this class's own field, not in the base class.
            return this.parent;
        }
        set
        {
            this.parent = value;
        }
    }

    public NamespaceLookup FindNamespace(string prefix)
    {
        return null;
    }
}
