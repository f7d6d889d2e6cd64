/*
 * Tree node for an entity reference whose name is interned via ivh().NameTable(). Both accessors
 * return that name, and a copy comes from ivh().aitz(name) whatever deep is.
 */
using LanvoDex.General.Paper.Dom;

internal class EntityReferenceNode : TreeNode
{
	private string name;

	public override string __nb1556dea32e9d0cdbfed038f()
	{
		return name;
	}

	public override string Value()
	{
		return name;
	}

	public override NodeType Kind()
	{
		return NodeType.EntityReference;
	}

	internal EntityReferenceNode(string name, DomDocument document)
		: base(document)
	{
		this.name = ivh().NameTable().Add(name);
	}

	public override TreeNode __nb1556dea32e9d0cdbfed038f(bool deep)
	{
		return ivh().aitz(name);
	}
}
