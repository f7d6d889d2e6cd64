/*
 * Represents an entity reference node whose name is interned in the owning document's name table
 * and is returned as both Name and Value.
 */
using System.Xml;

internal class EntityReferenceNode : DomNode
{
	private string val;
	internal EntityReferenceNode(string data, DomDocument doc) : base(doc) {
		this.val = Doc.NameTable.Add(data);
	}

	public override string Name
	{
		get
		{
			return val;
		}
	}

	public override string Value
	{
		get
		{
			return val;
		}
	}

	public override LanvoDex.General.Paper.Dom.NodeType Kind
	{
		get
		{
			return LanvoDex.General.Paper.Dom.NodeType.EntityReference;
		}
	}

	/// <summary>
	/// Cloning asks the owning document to create a new reference with the same name.
	/// </summary>
	public override DomNode CloneNode(bool cloneChildren)
	{
		return Doc.CreateEntityReference(val);
	}

}
