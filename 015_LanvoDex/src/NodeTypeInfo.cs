/// <summary>
/// Reports a type namespace and type name for the wrapped node only when its node type is Attribute
/// or Element, and returns null for every other kind.
/// </summary>
internal class NodeTypeInfo
{
    private fx node;

    public string TypeNamespace
    {
        get
        {
            if (node.ᜁ() == LanvoDex.General.Paper.Dom.NodeType.Attribute || node.ᜁ() == LanvoDex.General.Paper.Dom.NodeType.Element) {
                return LanvoDex.Actions.PdfNamedAction.b("", 12);
            }

            return null;
        }
    }

    public string TypeName
    {
        get
        {
            // This uses the same Attribute/Element test as TypeNamespace, so keep the two in step.
            if (node.ᜁ() == LanvoDex.General.Paper.Dom.NodeType.Attribute || node.ᜁ() == LanvoDex.General.Paper.Dom.NodeType.Element) {
                return node.ᜉ();
            }

            return null;
        }
    }

    internal NodeTypeInfo(fx A_0)
    {
        node = A_0;
    }
}
