/// <summary>
/// Exposes name data for a wrapped DOM node; both properties check the owner's node type and return
/// null for anything other than attribute or element nodes.
/// </summary>
internal class NodeInfo
{
    private DomNode owner;

    internal NodeInfo(DomNode owner)
    {
        this.owner = owner;
    }

    public string LocalName
    {
        get
        {
            // Both branches return the same string, so attribute and element nodes are not told
            // apart here.
            if (owner.GetNodeType() == LanvoDex.General.Paper.Dom.NodeType.Attribute)
            {
                return LanvoDex.Actions.PdfNamedAction.b("", 14);
            }
            if (owner.GetNodeType() == LanvoDex.General.Paper.Dom.NodeType.Element)
            {
                return LanvoDex.Actions.PdfNamedAction.b("", 14);
            }
            return null;
        }
    }

    public string Value
    {
        get
        {
            if (owner.GetNodeType() == LanvoDex.General.Paper.Dom.NodeType.Attribute
                || owner.GetNodeType() == LanvoDex.General.Paper.Dom.NodeType.Element)
            {
                return owner.GetLocalName();
            }
            return null;
        }
    }
}
