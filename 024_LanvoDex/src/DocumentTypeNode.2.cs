/// <summary>
/// Holds a document type node's name, public and system identifiers and base URI, and reports the
/// name as its node name. The entity and notation maps are created on first access and then reused.
/// CloneNode ignores its deep flag: it asks the owner document's CreateDocumentType for a new node
/// with the same four strings, so any entries already in this node's maps are not carried into the
/// clone.
/// </summary>
sealed class DocumentTypeNode : DomNode
{
	private string name;
	private string publicId;

	private string systemId;
	private string baseUri;

	private NamedNodeMap entities;
	private NamedNodeMap notations;

	protected internal DocumentTypeNode( string name, string publicId, string systemId, string baseUri, OwnerDocument ownerDocument )
	{
		this.name = name;
		this.publicId = publicId;
		this.systemId = systemId;
		this.baseUri = baseUri;
	}

	public string Name()
	{
		return name;
	}

	public NamedNodeMap Entities()
	{
		if (entities == null)
		{
			entities = new NamedNodeMap(this);
		}

		return entities;
	}

	public NamedNodeMap Notations()
	{
		if (notations == null)
		{
			notations = new NamedNodeMap(this);
		}

		return notations;
	}

	public string PublicId()
	{
		return publicId;
	}

	public string SystemId()
	{
		return systemId;
	}

	public string BaseUri()
	{
		return baseUri;
	}

	public override string NodeName()
	{
		return Name();
	}

	public override LanvoDex.General.Paper.Dom.NodeType NodeType()
	{
		return LanvoDex.General.Paper.Dom.NodeType.DocumentType;
	}

	public override DomNode CloneNode( bool deep )
	{
		return GetOwnerDocument().CreateDocumentType(name, publicId, systemId, baseUri);
	}
}
