/*
 * Implements a document node that owns a DomOwner and creates every other node kind bound to
 * itself. It also routes element queries through INodeFactory implementations. The constructor
 * interns a set of strings into the owner's name table, so NameTable() depends on the owner being
 * stored first. Element and fragment creation defer to an object obtained from the owner whenever
 * that object is non-null, and otherwise construct nodes directly. The declaration accessors treat
 * the node returned by ivd() as a DeclarationNode2 and fall back to null, false or no action when
 * it is not one.
 */
using LanvoDex.Actions;

internal partial class DomDocument : TreeNode, INodeFactory, IDomMarker {

    /// <summary>
    /// The owner must be assigned before NameTable() is called, because NameTable() reads aisu.
    /// XmlNameTable.Add returns the table's stored instance for a string, so later comparisons
    /// against these fields can use the interned objects.
    /// </summary>
    protected internal DomDocument(DomOwner A_0) {
		aisu = A_0;

        System.Xml.XmlNameTable a = NameTable();

        aisy = a.Add(PdfNamedAction.b("", 7));
        aisx = a.Add(PdfNamedAction.b("", 7));
        aisw = a.Add(PdfNamedAction.b("", 7));
        aitb = a.Add(PdfNamedAction.b("", 7));
        aisv = a.Add(PdfNamedAction.b("", 7));
        aita = a.Add(PdfNamedAction.b("", 7));
        aiti = a.Add(PdfNamedAction.b("", 7));
        aith = a.Add(PdfNamedAction.b("", 7));
        aitd = a.Add(PdfNamedAction.b("", 7));
        aitc = a.Add(PdfNamedAction.b("", 7));
        aite = a.Add(PdfNamedAction.b("", 7));
	}

	internal System.Xml.XmlNameTable NameTable() { return aisu.__n5feceb66ffc86f38d952786c(); }
	
	public System.Xml.XmlNamespaceManager NamespaceManager() { return aisu.akue(); }

	/// <summary>
	/// Returns null both when no child has the DocumentType kind and when the matching node is not
	/// a DocumentTypeNode.
	/// </summary>
	public DocumentTypeNode DocumentTypeNode() { return FindChild(LanvoDex.General.Paper.Dom.NodeType.DocumentType) as DocumentTypeNode; }
	
	public DomOwner OwnerNode() { return aisu; }

	/// <summary>
	/// Starts from ivd() and steps with ivg() until null, returning the first node whose Kind()
	/// equals A_0; returns null when nothing matches.
	/// </summary>
	protected virtual TreeNode FindChild(LanvoDex.General.Paper.Dom.NodeType A_0) {
        for (TreeNode a = ivd(); a != null;) {
            if (a.Kind() == A_0) return a;

            a = a.ivg();
        }

        return null;
	}
	
    protected virtual Element4 FindElement(string A_0) {
        // Uses this document's own INodeFactory implementation, which returns a NodeQueryResult.
        // Only the first result is taken, and it becomes null if it is not an Element4.
        IReader a = ((INodeFactory)this).__n5feceb66ffc86f38d952786c(ivd(), 1, new spr1347(A_0), false);
        return a.Next() as Element4;
    }
    
    public Element4 GetNamedNode() {
        // A match on the fixed name wins; otherwise the first Element child is returned, or null.
        Element4 a = FindElement(PdfNamedAction.b("", 8));
        if (a != null) return a;
        return FindChild(LanvoDex.General.Paper.Dom.NodeType.Element) as Element4;
    }
    
    public Element4 CreateElement(string A_0) {
        // Splits the qualified name into two parts and passes a null namespace, unlike
        // CreateFragment(string), which passes an empty string.
        string a; string b; TreeNode.__nb1556dea32e9d0cdbfed038f(A_0, out a, out b);
        return CreateElement(a, b, null);
    }
    
    public virtual Element4 CreateElement(string A_0, string A_1, string A_2) {
        // The owner getter is evaluated twice; when it yields non-null, that object builds the
        // element instead of a plain Element4.
        if (aisu.__n6b86b273ff34fce19d6b804e() != null) {
            return aisu.__n6b86b273ff34fce19d6b804e().__n5feceb66ffc86f38d952786c(new NamespaceBinding(A_0, A_1, A_2, this), this);
        }
        return new Element4(new NamespaceBinding(A_0, A_1, A_2, this), this);
    }
    
    public NodeWalker CreateWalker() { return new NodeWalker(this); }

    public TextNode CreateTextNode(string A_0) { return new TextNode(A_0, this); }

    public CommentNode CreateComment(string A_0) { return new CommentNode(A_0, this); }

    public CDataNode CreateCDataSection(string A_0) { return new CDataNode(A_0, this); }

    public AttributeNode CreateAttributeNode(string A_0, string A_1) { return new AttributeNode(A_0, A_1, this); }

    public DocumentFragmentNode CreateFragment(string A_0) {
        // c is never reassigned, so the fragment's namespace is string.Empty rather than null.
        string a = string.Empty; string b = string.Empty; string c = string.Empty;
        TreeNode.__nb1556dea32e9d0cdbfed038f(A_0, out a, out b);
        return CreateFragment(a, b, c);
    }
    
    public DocumentFragmentNode CreateFragmentNS(string A_0, string A_1) {
        string a = string.Empty; string b = string.Empty;
        TreeNode.__nb1556dea32e9d0cdbfed038f(A_1, out a, out b);
        return CreateFragment(a, b, A_0);
    }
    
    public DocumentFragmentNode CreateFragment(string A_0, string A_1, string A_2) {
        NamespaceBinding a = new NamespaceBinding(A_0, A_1, A_2, this);
        DocumentFragmentNode b = new DocumentFragmentNode(a, this);
        // The fragment is always constructed first; the owner hook only supplies a value passed to
        // ixr.
        if (aisu.__n6b86b273ff34fce19d6b804e() != null) {
            b.ixr(aisu.__n6b86b273ff34fce19d6b804e().__n5feceb66ffc86f38d952786c(a));
        }
        return b;
    }

    public EntityReferenceNode CreateEntityReference(string A_0) { return new EntityReferenceNode(A_0, this); }
    
    public DeclarationNode2 CreateDeclaration(string A_0, string A_1, string A_2) { return new DeclarationNode2(A_0, A_1, A_2, this); }
    
    public DocumentTypeNode CreateDocumentType(string A_0, string A_1, string A_2, string A_3) { return new DocumentTypeNode(A_0, A_1, A_2, A_3, this); }

    public ElementList2 SelectElements(string A_0) { return new NodeIterator(this, A_0); }

    public ElementList2 SelectElements(System.Collections.Generic.IEnumerable<string> A_0) { return new NodeIterator(this, A_0); }

    protected ElementList2 SelectElementsByAnyAttribute(System.Collections.Generic.IDictionary<string, System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<string, string>>> A_0) { return new NodeIterator(this, A_0, LanvoDex.General.Paper.Dom.Iterator.AttributeFilterOptions.Any); }

    protected ElementList2 SelectElementsByAllAttributes(System.Collections.Generic.IDictionary<string, System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<string, string>>> A_0) { return new NodeIterator(this, A_0, LanvoDex.General.Paper.Dom.Iterator.AttributeFilterOptions.All); }

    /// <summary>
    /// Operates on the passed node itself and returns that same instance, not the value produced by
    /// the call on the next line.
    /// </summary>
    public TreeNode ImportNode(TreeNode A_0, bool A_1) {
        A_0.__nb1556dea32e9d0cdbfed038f(A_1);
        A_0.ivt(this);
        return A_0;
    }
    
    public Element4 CreateElementNS(string A_0, string A_1) {
        string a; string b; TreeNode.__nb1556dea32e9d0cdbfed038f(A_1, out a, out b);
        System.Xml.XmlNamespaceManager c = this.NamespaceManager();
        // The prefix-to-namespace mapping exists only while CreateElement runs; PopScope discards
        // it afterwards.
        c.PushScope();
        c.AddNamespace(a, A_0);
        Element4 d = CreateElement(a, b, A_0);
        c.PopScope();
        return d;
    }
    
    public DocumentFragmentNode CreateQualifiedFragment(string A_0, string A_1) {
        string a; string b; TreeNode.__nb1556dea32e9d0cdbfed038f(A_1, out a, out b);
        return CreateFragment(a, b, A_0);
    }
    
    public ElementList2 SelectElements(string A_0, string A_1) { return new NodeIterator(this, A_0, A_1); }
    
    public Element4 FindFirstElement(string A_0) {
        // Queries through ivh() cast to INodeFactory rather than through this document, and the
        // using block disposes the enumerator after the first result is read.
        using (NodeEnumerator2 a = ((INodeFactory)this.ivh()).__n6b86b273ff34fce19d6b804e(this, 1, new spr5133(A_0), false)) {
            return a.__nb17ef6d19c7a5b1ee83b907c() as Element4;
        }
    }

	internal DeclarationNode2 CurrentAttribute() { return ivd() as DeclarationNode2; }

	public string BaseUri() {
		return null;
    }
    
	public string AttributeValue() {
		DeclarationNode2 a = CurrentAttribute();
		if (a != null) {
		    return a.Standalone();
		}
		return null;
    }
    
	public bool HasDeclarationFlag() {
        DeclarationNode2 a = CurrentAttribute();
        if (a != null) {
            // String == is an ordinal comparison, so only an exact match with the fixed value
            // returns true.
            return a.Encoding() == PdfNamedAction.b("", 8);
        }
        return false;
    }
	
	public void SetDeclarationFlag(bool A_0) {
        DeclarationNode2 a = CurrentAttribute();
        if (a != null) {
            a.SetEncoding(A_0 ? PdfNamedAction.b("", 7) : PdfNamedAction.b("", 7));
        }
	}

    public string AttributeText() {
        DeclarationNode2 a = CurrentAttribute();
        if (a != null) return a.Version();
        return null;
	}
	
	public void SetDeclarationValue(string A_0) {
        DeclarationNode2 a = CurrentAttribute();
        if (a != null) {
            a.__nb1556dea32e9d0cdbfed038f(A_0);
        }
	}

    /// <summary>
    /// The flag is only stored; none of the creation methods here consult it.
    /// </summary>
    public bool IsReadOnly() { return aitj; }

    public void SetReadOnly(bool A_0) { aitj = A_0; }

    public string LocalName() { return aitk; }
    
	internal void SetLocalName(string A_0) { aitk = A_0; }

    public PropertyBag EmptyNamespaceNode() {
        // Created lazily on first call; later calls return the same instance.
        if (aitl == null) {
            aitl = new PropertyBag();
        }
        return aitl;
    }
    public virtual void Refresh() { }

    public override string __n36ebe205bcdfc499a25e6923() { return aitk; }

    public override string __nb1556dea32e9d0cdbfed038f() { return aisy; }

    public override LanvoDex.General.Paper.Dom.NodeType aitx() { return LanvoDex.General.Paper.Dom.NodeType.Document; }
    
    /// <summary>
    /// A_0 is ignored. The copy is built by the owner from this document's values and
    /// DocumentTypeNode(), then given the same local name; children are not copied here.
    /// </summary>
    public override TreeNode __nb1556dea32e9d0cdbfed038f(bool A_0) {
        DomDocument a = OwnerNode().__n5feceb66ffc86f38d952786c(__n89aa1e580023722db67646e8(), __nb1556dea32e9d0cdbfed038f(), DocumentTypeNode());
        a.SetLocalName(LocalName());
        return a;
    }

    IReader INodeFactory.__n5feceb66ffc86f38d952786c(TreeNode A_0, int A_1, IShortReader A_2, bool A_3) { return new NodeQueryResult(A_0, A_1, A_2, A_3); }

    NodeEnumerator2 INodeFactory.__n6b86b273ff34fce19d6b804e(TreeNode A_0, int A_1, IShortReader A_2, bool A_3) { return new NodeEnumeratorResult(A_0, A_1, A_2, A_3); }
    	    	
    internal override TreeNode aiub() { return aitm; }
    
    internal override void __nb1556dea32e9d0cdbfed038f(TreeNode A_0) { aitm = A_0; }

    /// <summary>
    /// Returns null for every event type string.
    /// </summary>
    public IDomEvent CreateEvent(string A_0) { return null; }	
}
