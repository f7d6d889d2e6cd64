/*
 * Acts as the document node of a DOM tree. It keeps the DocumentContext passed to its constructor
 * and reaches the name table and namespace manager through it. It creates elements, attributes,
 * text, comments, fragments, declarations and document types, each bound to itself as owner.
 * Queries wrap XPath evaluators and iterators that it builds through its own IQueryFactory
 * implementation. Element and attribute creation first split a qualified name into prefix and
 * local name, then hand off to an optional hook on the context when one is present.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.Xml.XPath;
using LanvoDex.General.Paper.Dom.Iterator;

internal partial class DocumentNode
	: DomNodeBase,
	  IQueryFactory,
	  IAttributeSource
{
	protected
		internal DocumentNode(DocumentContext context)
	{
		// The context must be stored first, since NameTable() reads it to reach the table used by
		// the lines below.
		this.document = context;
		const int key = 16;
		// XmlNameTable.Add returns the table's atomized instance of each string, so these fields
		// can be compared by reference with names drawn from the same table; all ten lookups use
		// the same key.
		var nameTable = NameTable();
		this.nodeNameAtom = nameTable.Add(LanvoDex.Actions.PdfNamedAction.b("", key));
		this.nameText = nameTable.Add(LanvoDex.Actions.PdfNamedAction.b("", key));
		this.nameComment = nameTable.Add(LanvoDex.Actions.PdfNamedAction.b("", key));
		this.nameElement = nameTable.Add(LanvoDex.Actions.PdfNamedAction.b("", key));
		this.nameAttributeAtom = nameTable.Add(LanvoDex.Actions.PdfNamedAction.b("", key));
		this.nameCData = nameTable.Add(LanvoDex.Actions.PdfNamedAction.b("", key));
		this.nameProcessingInstruction = nameTable.Add(LanvoDex.Actions.PdfNamedAction.b("", key));
		this.nameEntity = nameTable.Add(LanvoDex.Actions.PdfNamedAction.b("", key));
		this.nameNamespace = nameTable.Add(LanvoDex.Actions.PdfNamedAction.b("", key));
		this.nameFragment = nameTable.Add(LanvoDex.Actions.PdfNamedAction.b("", key));
		this.nameWhitespace = nameTable.Add(LanvoDex.Actions.PdfNamedAction.b("", key));
	}

	internal System.Xml.XmlNameTable NameTable()
	{
		// Fetched from the context on every call rather than cached, so it always reflects
		// whatever table the context returns.
		return this.document.__n5feceb66ffc86f38d952786c();
	}


	public System.Xml.XmlNamespaceManager NamespaceManager()
	{
		return this.document.akzs();
	}

	public XmlDocumentType DocumentType()
	{
		return this.FindChildOfType(LanvoDex.General.Paper.Dom.NodeType.DocumentType) as XmlDocumentType;
	}

	public DocumentContext Owner()
	{
		return this.document;
	}

	protected virtual DomNodeBase FindChildOfType(LanvoDex.General.Paper.Dom.NodeType nodeType)
	{
		// Linear scan: starts at the node iyv() returns and follows iyy() until null, returning
		// the first node whose type matches. With no match, or nothing to scan, the result is
		// null.
		var n = this.iyv();
		while (n != null)
		{
			if (n.__n6c658ee83fb7e812482494f3() == nodeType)
			{
				return n;
			}
			n = n.iyy();
		}
		return null;
	}

	protected virtual XmlElement2 FindFirstElement(string expression)
	{
		// Builds the query through this node's own IQueryFactory implementation, which yields an
		// XPathQueryEvaluator over the node iyv() returns, with mode 1 and the flag off; a result
		// that is not an XmlElement2 comes back as null.
		var query = (this as IQueryFactory).__n5feceb66ffc86f38d952786c(this.iyv(), 1, new XPathExpression(expression), false);
		return query.__n2c624232cdd221771294dfbb() as XmlElement2;
	}

	public XmlElement2 RootElement()
	{
		// Tries the XPath lookup first, and falls back to the first node of type Element in the
		// child chain only when that lookup yields no XmlElement2.
		var element = this.FindFirstElement(LanvoDex.Actions.PdfNamedAction.b("", 3));
		if (element != null)
		{
			return element;
		}
		return this.FindChildOfType(LanvoDex.General.Paper.Dom.NodeType.Element) as XmlElement2;
	}

	public XmlElement2 CreateElement(string qualifiedName)
	{
		string prefix;
		string localName;

		// Splits the qualified name into prefix and local name; the namespace URI passed on is
		// null, unlike in CreateElementWithNamespace.
		DomNodeBase.__nb1556dea32e9d0cdbfed038f(qualifiedName, out prefix, out localName);

		return this.CreateElement(prefix, localName, null);
	}

	public virtual XmlElement2 CreateElement(string prefix, string localName, string namespaceUri)
	{
		// When the context's __n6b86b273ff34fce19d6b804e() returns an object, construction is
		// delegated to it with the same qualified name and owner; otherwise a plain XmlElement2 is
		// built here.
		if (this.document.__n6b86b273ff34fce19d6b804e() != null)
		{

			return this.document.__n6b86b273ff34fce19d6b804e().__n5feceb66ffc86f38d952786c(new QualifiedName(prefix, localName, namespaceUri, this), this);
		}

		return new XmlElement2(new QualifiedName(prefix, localName, namespaceUri, this), this);
	}

	public XmlDocumentFragment CreateDocumentFragment()
	{
		return new XmlDocumentFragment(this);
	}


	public XmlTextNode CreateTextNode(string text)
	{

		return new XmlTextNode(text, this);
	}


	public XmlProcessingInstruction CreateProcessingInstruction(string data)
	{
		return new XmlProcessingInstruction(data, this);
	}


	public XmlComment CreateComment(string data)
	{
		return new XmlComment(data, this);
	}

	public XmlEntityReference CreateEntityReference(string name, string value)
	{
		return new XmlEntityReference(name, value, this);
	}

	public XmlAttribute2 CreateAttribute(string qualifiedName)
	{
		// The namespace URI stays empty, so an attribute made from a bare qualified name carries
		// no namespace even when it has a prefix.
		string prefix = String.Empty;
		string localName = String.Empty;
		string namespaceUri = String.Empty;

		DomNodeBase.__nb1556dea32e9d0cdbfed038f(qualifiedName, out prefix, out localName);

		return this.CreateAttributeNs(prefix, localName, namespaceUri);
	}

	public XmlAttribute2 CreateAttribute(string namespaceUri, string qualifiedName)
	{
		string prefix = String.Empty;
		string localName = String.Empty;

		DomNodeBase.__nb1556dea32e9d0cdbfed038f(qualifiedName, out prefix, out localName);

		return this.CreateAttributeNs(prefix, localName, namespaceUri);
	}

	public XmlAttribute2 CreateAttributeNs(string prefix, string localName, string namespaceUri)
	{
		var name = new QualifiedName(prefix, localName, namespaceUri, this);
		var attribute = new XmlAttribute2(name, this);

		// When the context hook is present, the attribute still comes from the plain constructor
		// and then additionally receives, through jbj, a value the hook derives from the same
		// qualified name.
		if (this.document.__n6b86b273ff34fce19d6b804e() != null)
		{
			attribute.jbj(this.document.__n6b86b273ff34fce19d6b804e().__n5feceb66ffc86f38d952786c(name));
		}
		return attribute;
	}

	public XmlCDataSection CreateCDataSection(string data)
	{
		return new XmlCDataSection(data, this);
	}

	public DomDeclarationNode CreateDocumentTypeDecl(string version, string encoding, string standalone)
	{
		return new DomDeclarationNode(version, encoding, standalone, this);
	}

	public XmlDocumentType CreateDocumentType(string name, string publicId, string systemId, string internalSubset)
	{
		return new XmlDocumentType(name, publicId, systemId, internalSubset, this);
	}

	public XmlNodeList SelectNodes(string expression)
	{
		return new XmlNodeIterator(this, expression);
	}
	public XmlNodeList SelectNodes(IEnumerable<string> names)
	{
		return new XmlNodeIterator(this, names);
	}

	protected XmlNodeList SelectNodesAny(IDictionary<string, IEnumerable<KeyValuePair<string, string>>> filters)
	{
		return new XmlNodeIterator(this, filters, AttributeFilterOptions.Any);
	}

	protected XmlNodeList SelectNodesAll(IDictionary<string, IEnumerable<KeyValuePair<string, string>>> filters)
	{
		return new XmlNodeIterator(this, filters, AttributeFilterOptions.All);
	}


	public DomNodeBase AttachNode(DomNodeBase node, bool flag)
	{
		// Applies the flag to the node, then hands this document to it through izl; the same node
		// is returned, so calls can be chained.
		node.__nb1556dea32e9d0cdbfed038f(flag);
		node.izl(this);
		return node;
	}

	public XmlElement2 CreateElementWithNamespace(string namespaceUri, string qualifiedName)
	{
		string nsPrefix, localName;

		DomNodeBase.__nb1556dea32e9d0cdbfed038f(qualifiedName, out nsPrefix, out localName);

		// The prefix-to-URI mapping lives in a fresh scope only while CreateElement runs and is
		// popped right after, leaving the shared namespace manager as it was. AddNamespace throws
		// for the xmlns prefix.
		this.NamespaceManager().PushScope();
		this.NamespaceManager().AddNamespace(nsPrefix, namespaceUri);
		XmlElement2 element = this.CreateElement(nsPrefix, localName, namespaceUri);
		this.NamespaceManager().PopScope();
		return element;
	}

	public XmlAttribute2 CreateAttributeNs(string namespaceUri, string qualifiedName)
	{
		string nsPrefix, localName;

		DomNodeBase.__nb1556dea32e9d0cdbfed038f(qualifiedName, out nsPrefix, out localName);

		return this.CreateAttributeNs(nsPrefix, localName, namespaceUri);
	}

	public XmlNodeList SelectNodes(string localName, string namespaceUri)
	{
		return new XmlNodeIterator(this, localName, namespaceUri);
	}

	public XmlElement2 SelectSingleElement(string expression)
	{
		// Unlike FindFirstElement, the iterator comes from the factory of the node iyz() returns
		// and starts at this node. The finally block disposes it whether the read returns or
		// throws.
		XPathIterator it = ((IQueryFactory)this.iyz()).__n6b86b273ff34fce19d6b804e(
			this,
			1,
			new XPathStringArg(expression),
			false);
		try
		{
			return it.__nb17ef6d19c7a5b1ee83b907c() as XmlElement2;
		}
		finally
		{
			if (it != null)
			{
				it.Dispose();
			}
		}
	}

	internal DomDeclarationNode DocumentTypeDecl()
	{
		return this.iyv() as DomDeclarationNode;
	}

	public string PublicId()
	{
		return null;
	}

	public string SystemId()
	{
		var xmlDeclaration = this.DocumentTypeDecl();
		if (xmlDeclaration != null)
		{
			return xmlDeclaration.Version();
		}
		return null;
	}

	public bool IsStandalone()
	{
		var xmlDeclaration = this.DocumentTypeDecl();
		if (xmlDeclaration != null)
		{
			// True only when the declaration's Standalone() value exactly equals the string
			// PdfNamedAction.b returns for key 5; any other value, or no declaration, gives false.
			return xmlDeclaration.Standalone() == LanvoDex.Actions.PdfNamedAction.b("", 5);
		}
		return false;
	}

	public void IsStandalone(bool value)
	{
		var xmlDeclaration = this.DocumentTypeDecl();
		if (xmlDeclaration != null)
		{
			xmlDeclaration.Standalone(value ? LanvoDex.Actions.PdfNamedAction.b("", 13) : LanvoDex.Actions.PdfNamedAction.b("", 13));
		}
	}

	public string InternalSubset()
	{
		var xmlDeclaration = this.DocumentTypeDecl();
		if (xmlDeclaration != null)
		{
			return xmlDeclaration.Encoding();
		}
		return null;
	}

	public void InternalSubset(string value)
	{
		var xmlDeclaration = this.DocumentTypeDecl();
		if (xmlDeclaration != null)
		{
			xmlDeclaration.__nb1556dea32e9d0cdbfed038f(value);
		}
	}

	public bool IsReadOnly()
	{
		return this.isReadOnly;
	}

	public void IsReadOnly(bool value)
	{
		this.isReadOnly = value;
	}

	public string BaseUri()
	{
		return this.baseUri;
	}

	internal void BaseUri(string value)
	{
		this.baseUri = value;
	}

	public NamespaceCollection Namespaces()
	{
		// Created lazily on first access; every later call returns the same collection.
		if (this.namespaces == null)
		{
			this.namespaces = new NamespaceCollection();
		}
		return this.namespaces;
	}

	public virtual void Normalize()
	{
	}

	public override string TextContent()
	{
		return baseUri;
	}

	public override string __nb1556dea32e9d0cdbfed038f()
	{
		return nodeNameAtom;
	}

	public override LanvoDex.General.Paper.Dom.NodeType NodeType()
	{
		return LanvoDex.General.Paper.Dom.NodeType.Document;
	}

	public override DomNodeBase __nb1556dea32e9d0cdbfed038f(bool deep)
	{
		// The copy is a new document obtained from the owning context with this node's
		// __n89aa1e580023722db67646e8() value, its name atom and its document type; BaseUri is
		// then copied across explicitly.
		var clone = Owner().__n5feceb66ffc86f38d952786c(__n89aa1e580023722db67646e8(), __nb1556dea32e9d0cdbfed038f(), DocumentType());
		clone.BaseUri(BaseUri());
		return clone;
	}
	XPathQuery IQueryFactory.__n5feceb66ffc86f38d952786c(
		DomNodeBase node,
		int mode,
		IQueryArgument argument,
		bool flag
		)
	{
		// Each call builds a fresh evaluator; FindFirstElement reaches this path through the
		// interface cast.
		return new XPathQueryEvaluator(node,
			mode,
			argument,
			flag);
	}
	XPathIterator IQueryFactory.__n6b86b273ff34fce19d6b804e(DomNodeBase node, int mode, IQueryArgument argument, bool flag)
	{
		return new XPathIteratorImpl(node, mode,
		argument, flag);
	}

	internal override DomNodeBase Parent()
	{
		return this.parent;
	}
	internal override void __nb1556dea32e9d0cdbfed038f(DomNodeBase value)
	{
		this.parent = value;
	}

	public NamespaceLookupResult __n5feceb66ffc86f38d952786c(string prefix)
	{
		// Always null here, whatever prefix is asked for.
		return null;
	}
}
