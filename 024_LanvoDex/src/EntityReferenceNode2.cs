/// <summary>
/// Holds one entity declaration's name, public and system identifiers, notation name, replacement
/// text and entity text, all set in the constructor and only read afterwards. The name is stored
/// through the owning document's NameTable.Add, and both NodeName and __nb1556dea32e9d0cdbfed038f
/// return that stored string. NodeType is always Entity. The overload
/// __nb1556dea32e9d0cdbfed038f(bool) throws InvalidOperationException for either value of its
/// argument.
/// </summary>
internal class EntityReferenceNode2 : TreeNode {
	internal EntityReferenceNode2(string name, string entityName, string publicId, string systemId, string notationName, string replacementText, string entityText, DomDocument document) : base(document)
	{
		this.name = document.NameTable.Add(name);
		this.entityName = entityName;
		this.publicId = publicId;
		this.systemId = systemId;
		this.notationName = notationName;
		this.replacementText = replacementText;
		this.entityText = entityText;
	}

	public string EntityName
	{
		get
		{
			return this.entityName;
		}
	}

	public string PublicId
	{
		get
		{
			return this.publicId;
		}
	}

	public string SystemId
	{
		get
		{
			return this.systemId;
		}
	}

	public string NotationName
	{
		get
		{
			return this.notationName;
		}
	}

	public string ReplacementText
	{
		get
		{
			return this.replacementText;
		}
	}

	public string EntityText
	{
		get
		{
			return this.entityText;
		}
	}

	public override string __nb1556dea32e9d0cdbfed038f
	{
		get
		{
			return this.name;
		}
	}

	public override string NodeName
	{
		get
		{
			return this.name;
		}
	}

	public override LanvoDex.General.Paper.Dom.NodeType NodeType
	{
		get
		{
			return LanvoDex.General.Paper.Dom.NodeType.Entity;
		}
	}

	public override TreeNode __nb1556dea32e9d0cdbfed038f(bool deep)
	{
		throw new System.InvalidOperationException();
	}

	private string name;

	private string systemId;

	private string entityName;

	private string publicId;

	private string notationName;

	private string replacementText;

	private string entityText;
}
