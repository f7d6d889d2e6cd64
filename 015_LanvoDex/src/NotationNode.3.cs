/// <summary>
/// A DOM node of the Notation type that carries a name plus public and system identifiers. The name
/// passes through the document's ᜏ().Add before it is stored, while both identifiers are kept as
/// given.
/// </summary>
internal class NotationNode : DomNode
{
	private string name;

	private string publicId;

	private string systemId;

	internal NotationNode(string name, string publicId, string systemId, DomDocument document) : base(document)
	{
		this.name = document.ᜏ().Add(name);
		this.publicId = publicId;
		this.systemId = systemId;
	}

	public string PublicId()
	{
		return this.publicId;
	}

	public string SystemId()
	{
		return this.systemId;
	}

	public override string Name()
	{
		return this.name;
	}

	public override LanvoDex.General.Paper.Dom.NodeType NodeType()
	{
		return LanvoDex.General.Paper.Dom.NodeType.Notation;
	}
}
