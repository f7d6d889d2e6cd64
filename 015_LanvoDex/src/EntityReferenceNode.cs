/// <summary>
/// Represents a DOM entity reference whose name is interned through the owner document's name table
/// at construction. Name and Value both return that interned name, and the node type reports
/// EntityReference.
/// </summary>
internal class EntityReferenceNode : DomNode2 {
    private string name;
    internal EntityReferenceNode(string name, DomNode ownerDocument) : base(ownerDocument) {
        this.name = GetOwnerDocument().GetNameTable().Add(name);
    }
    
    [System.Runtime.CompilerServices.SpecialName]
    public override string Name() {
        return name;
    }
    
    [System.Runtime.CompilerServices.SpecialName]
    public override string Value() {
        return name;
    }
    
    [System.Runtime.CompilerServices.SpecialName]
    public override LanvoDex.General.Paper.Dom.NodeType GetNodeType() {
        return LanvoDex.General.Paper.Dom.NodeType.EntityReference;
    }
    
    public override DomNode2 CloneNode(bool deep) {
        return GetOwnerDocument().CreateTextNode(name);
    }
}
