/// <summary>
/// Wraps a DomNode and answers two queries for attribute and element nodes only, returning null for
/// any other node type: one returns a decoded fixed string, the other the node's own value.
/// </summary>
internal class NodeTypeInfo {
    private DomNode node;

    /// <summary>
    /// The node is stored without a null check, so both methods throw if it is null.
    /// </summary>
    internal NodeTypeInfo(DomNode A_0) {
        node = A_0;
    }

    public string ResolveElementAction() {
        LanvoDex.General.Paper.Dom.NodeType kind = node.GetNodeType();
        if (kind == LanvoDex.General.Paper.Dom.NodeType.Attribute || kind == LanvoDex.General.Paper.Dom.NodeType.Element) {
            return LanvoDex.Actions.PdfNamedAction.DecodeString("", 2);
        }
        return null;
    }

    public string ReadNodeValue() {
        LanvoDex.General.Paper.Dom.NodeType kind = node.GetNodeType();
        if (kind == LanvoDex.General.Paper.Dom.NodeType.Attribute || kind == LanvoDex.General.Paper.Dom.NodeType.Element) {
            return node.GetValue();
        }
        return null;
    }
}
