/// <summary>
/// Holds a document type node's name, public and system identifiers and internal subset, set once
/// by the constructor and exposed read-only; NodeName returns the name and NodeType always reports
/// DocumentType.
/// </summary>
internal class DocumentType2 : DomNode {
	private string name;

	private string publicId;

	private string systemId;

	private string internalSubset;

	private sprỎ entities;

	private sprỎ notations;

	protected internal DocumentType2(string name, string publicId, string systemId, string internalSubset, sprἑ ownerDocument)
	{
		this.name = name;
		this.publicId = publicId;
		this.systemId = systemId;
		this.internalSubset = internalSubset;
	}

	public string Name
	{
		get
		{
			return name;
		}
	}

	public sprỎ Entities
	{
		get
		{
			// Built on first read and kept, so later reads return the same sprỎ instance, created
			// with this node as its argument.
			if (entities == null)
			{
				entities = new sprỎ(this);
			}
			return entities;
		}
	}

	public sprỎ Notations
	{
		get
		{
			if (notations == null)
			{
				notations = new sprỎ(this);
			}
			return notations;
		}
	}

	public string PublicId
	{
		get
		{
			return publicId;
		}
	}

	public string SystemId
	{
		get
		{
			return systemId;
		}
	}

	public string InternalSubset
	{
		get
		{
			return internalSubset;
		}
	}

	public override string NodeName
	{
		get
		{
			return Name;
		}
	}

	public override LanvoDex.General.Paper.Dom.NodeType NodeType
	{
		get
		{
			return LanvoDex.General.Paper.Dom.NodeType.DocumentType;
		}
	}

	public override DomNode Clone(bool deep)
	{
		// Only the four strings reach hbm().ᜀ, so deep does not change the result and the entities
		// and notations collections are not passed.
		return hbm().ᜀ(name, publicId, systemId, internalSubset);
	}
}
