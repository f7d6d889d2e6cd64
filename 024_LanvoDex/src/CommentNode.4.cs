/// <summary>
/// xml 注释节点对象
/// </summary>
internal class CommentNode : LeafNode
{
    internal CommentNode(string text, Document document)
        : base(text, document)
    {
    }

    public override string __nb1556dea32e9d0cdbfed038f()
    {
        // Returns a fixed value from the owner object rather than the node text.
        return this.ify().afmy;
    }

    public override LanvoDex.General.Paper.Dom.NodeType NodeType()
    {
        return LanvoDex.General.Paper.Dom.NodeType.Comment;
    }

    public override DomNode __nb1556dea32e9d0cdbfed038f(bool deep)
    {
        // Creates a new comment through the owner; the deep flag has no effect because a comment
        // has no children.
        return this.ify().afnx(this.__n2ac878b0e2180616993b4b6a());
    }
}
