/// <summary>
/// Entity reference DOM node whose name, interned in the owner document's name table, is both node
/// name and local name; CloneNode ignores deep and asks the document for a new reference.
/// </summary>
internal class EntityReference2 : DomNode
{
	private string name;

	internal EntityReference2(string entityName, DocumentNode document) : base(document)
	    { name = OwnerDocument().NameTable().Add(entityName); }

    public override string NodeName()
    {
        return name;
    }

    public override string LocalName2()
    {
        return name;
    }

    public override LanvoDex.General.Paper.Dom.NodeType Kind()
    {
        return LanvoDex.General.Paper.Dom.NodeType.EntityReference;
    }

    public override DomNode CloneNode(bool deep)
    {
        return OwnerDocument().CreateEntityReference(name);
    }
}
