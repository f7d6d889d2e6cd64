/// <summary>
/// Leaf DOM node of CDATA kind whose TextContent reads the owner document's DefaultContent. Clone
/// ignores its deep flag and has the owner document build a section from GetData().
/// </summary>
internal class CDataNode : LeafNode
{
    internal CDataNode(string A_0, Document A_1) : base(A_0, A_1)
    {
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override string TextContent()
    {
        return (OwnerDocument().DefaultContent);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override LanvoDex.General.Paper.Dom.NodeType Kind()
    {
        return LanvoDex.General.Paper.Dom.NodeType.CDATA;
    }

    public override DomNode Clone(bool A_0)
    {
        return OwnerDocument().CreateCDataSection(GetData());
    }
}
