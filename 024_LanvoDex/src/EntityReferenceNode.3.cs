/*
 * A document node for an entity reference that returns its name as its node value, stores the
 * string returned by the owner document's name table, and clones, deep or not, by asking that
 * document for a new reference with the same name.
 */
using LanvoDex.General.Paper.Dom;

internal class EntityReferenceNode : ContextNode
{
    private string name;

    internal EntityReferenceNode(string name, Document3 document) : base(document)
    {
        this.name = OwnerDocument().NameTable().Add(name);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override string Name()
    {
        return name;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override string NodeValue()
    {
        return name;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override LanvoDex.General.Paper.Dom.NodeType NodeType()
    {
        return LanvoDex.General.Paper.Dom.NodeType.EntityReference;
    }

    public override ContextNode CloneNode(bool deep)
    {
        return OwnerDocument().CreateEntityReference(name);
    }
}
