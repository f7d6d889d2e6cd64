/*
 * Represents a document type declaration node that holds a name, public and system identifiers and
 * an internal subset, all fixed at construction. The entity and notation maps are created lazily
 * on first request, and cloning goes through the owner document's factory.
 */
using LanvoDex.General.Paper.Dom;


internal class DocumentTypeNode : Node3
{
	private string name;

	private string publicId;

	private string systemId;

	private string internalSubset;

	private NamedNodeMap entities;

	private NamedNodeMap notations;

	protected internal DocumentTypeNode(string name, string publicId, string systemId, string internalSubset, Document2 document)
	{
		this.name = name;
		this.publicId = publicId;
		this.systemId = systemId;
		this.internalSubset = internalSubset;
	}

	public string Name()
	{
		return this.name;
	}

	public NamedNodeMap Entities()
	{
		// The map is created on first access, and that same instance is returned on every later
		// call.
		if (this.entities == null)
		{
			this.entities = new NamedNodeMap(this);
		}
		return this.entities;
	}

	public NamedNodeMap Notations()
	{
		if (this.notations == null)
		{
			this.notations = new NamedNodeMap(this);
		}
		return this.notations;
	}

	public string PublicId()
	{
		return this.publicId;
	}

	public string SystemId()
	{
		return this.systemId;
	}

	public string InternalSubset()
	{
		return this.internalSubset;
	}

	public override string NodeName()
	{
		return this.Name();
	}

	public override LanvoDex.General.Paper.Dom.NodeType GetNodeType()
	{
		return LanvoDex.General.Paper.Dom.NodeType.DocumentType;
	}

	public override Node3 CloneNode(bool deep)
	{
		// The clone gets the same four strings through the owner document's factory; the deep flag
		// is not consulted.
		return base.GetOwnerDocument().CreateDocumentType(this.name, this.publicId, this.systemId, this.internalSubset);
	}
}
