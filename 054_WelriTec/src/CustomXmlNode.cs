/*
 * Represents a custom XML element in the document tree. It holds a prefix, a namespace URI and a
 * local name as strings, an OptionSet of properties, and a reference to the CustomXmlContainer it
 * belongs to. A visitor enters the node through AcceptStart and leaves it through AcceptEnd. The
 * node exposes its parent container through the ChildItem interface.
 */
using System;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;

internal class CustomXmlNode : DocumentObject, ChildItem, WelriTec.Interface.IDocumentObject
{
	private CustomXmlContainer m_parent;
	private string m_prefix;
	private string m_uri;
	private string m_localName;
	private OptionSet m_properties;
	private DocumentObjectCollection m_childObjects;

	/// <summary>
	/// Both base arguments are the same document. The three name strings start empty rather than
	/// null, and every setter rejects null, so they stay non-null.
	/// </summary>
	public CustomXmlNode(Document document, CustomXmlContainer pParentCustomXmlCollection) : base(document, document)
	{
		this.m_prefix = "";
		this.m_uri = "";
		this.m_localName = "";
		this.m_properties = new OptionSet();
		this.m_parent = pParentCustomXmlCollection;
	}

	public override DocumentObjectCollection ChildObjects
	{
		get
		{
			return this.m_childObjects;
		}
	}

	public override DocumentObjectType DocumentObjectType
	{
		get
		{
			return DocumentObjectType.CustomXml;
		}
	}

	/// <summary>
	/// Copies the node through Clone, then sets the copy's properties to whatever kbs returns for
	/// this node's set, in place of the field that Clone produced.
	/// </summary>
	internal CustomXmlNode CloneCustomXml(bool deep)
	{
		CustomXmlNode part = (CustomXmlNode) this.Clone();
		part.m_properties = this.m_properties.kbs();
		return part;
	}

	internal override bool Accept(DocumentVisitor2 visitor)
	{
		return this.ape(visitor);
	}

	/// <summary>
	/// On entry the visitor's __n5feceb66ffc86f38d952786c method is called, and on exit its
	/// LeaveSpan method.
	/// </summary>
	internal override VisitResult AcceptStart(DocumentVisitor2 visitor)
	{
		return visitor.__n5feceb66ffc86f38d952786c(this);
	}

	internal override VisitResult AcceptEnd(DocumentVisitor2 visitor)
	{
		return visitor.LeaveSpan(this);
	}

	public string GetUri()
	{
		return this.m_uri;
	}

	public void SetUri(string sID)
	{
		if (sID == null)
		{
			throw new ArgumentNullException("sID");
		}
		this.m_uri = sID;
	}

	public string GetPrefix()
	{
		return this.m_prefix;
	}

	public void SetPrefix(string sNamespaceUri)
	{
		if (sNamespaceUri == null)
		{
			throw new ArgumentNullException("sNamespaceUri");
		}
		this.m_prefix = sNamespaceUri;
	}

	public string GetLocalName()
	{
		return this.m_localName;
	}

	public void SetLocalName(string sName)
	{
		if (sName == null)
		{
			throw new ArgumentNullException("sName");
		}
		this.m_localName = sName;
	}

	public OptionSet GetProperties()
	{
		return this.m_properties;
	}

	public CustomXmlContainer GetParentPart()
	{
		return this.m_parent;
	}

	/// <summary>
	/// The explicit ChildItem implementation returns the same container that GetParentPart does.
	/// </summary>
	CustomXmlContainer ChildItem.GetContainerType()
	{
		return this.GetParentPart();
	}
}
