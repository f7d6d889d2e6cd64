/*
 * A DOM node of type Notation that carries a name plus public and system identifiers. The name is
 * stored as the string that the owner's name table returns from Add, and the identifiers are
 * stored as given.
 */
using LanvoDex.General.Paper.Dom;

internal class NotationNode : DomNode2
{
	private string name;

	private string publicId;

	private string systemId;

	internal NotationNode(string name, string publicId, string systemId, DomNode owner)
		: base(owner)
	{
		this.name = owner.GetNameTable().Add(name);
		this.publicId = publicId;
		this.systemId = systemId;
	}

	public string GetPublicId()
	{
		return publicId;
	}

	public string GetSystemId()
	{
		return systemId;
	}

	public override string __nb1556dea32e9d0cdbfed038f()
	{
		return name;
	}

	public override NodeType GetNodeType()
	{
		return NodeType.Notation;
	}
}
