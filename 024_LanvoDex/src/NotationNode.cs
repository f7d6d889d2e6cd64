/*
 * Builds a node of type Notation that keeps its public and system identifiers exactly as given,
 * and stores as its name the value returned by passing the name to the document's ajli().Add.
 */
using LanvoDex.General.Paper.Dom;

internal class NotationNode : DomNode
{
	internal NotationNode(string name, string publicId, string systemId, DomDocument document) : base(document)
	{
		this.nodeName = document.ajli().Add(name);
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

	public override string GetNodeName()
	{
		return this.nodeName;
	}

	public override NodeType __nb1556dea32e9d0cdbfed038f()
	{
		return NodeType.Notation;
	}

	private string nodeName;

	private string publicId;

	private string systemId;
}
