using LanvoDex.General.Paper.Dom;

internal class CommentNode : sprἯ {
    internal CommentNode(string A_0, Document2 A_1) : base(A_0, A_1) {
    }

    /// <summary>
    /// Gets the node name. For comment node its represented as "#comment" by default.
    /// </summary>
    public override string Text() {
        // The name is read from the owning document on each call rather than stored in this node.
        return OwnerDocument().qhu;
    }

    /// <summary>
    /// Gets node type this will return <see cref="LanvoDex.General.Paper.Dom.NodeType.Comment"/> type.
    /// </summary>
    public override LanvoDex.General.Paper.Dom.NodeType NodeKind() {
        return LanvoDex.General.Paper.Dom.NodeType.Comment;
    }
    /// <summary>
    /// Clones the comment node. Node will return independent copy of ojects. If deep is true all children
    /// will be cloned. Document object that will be used for creating new node can be different.
    /// </summary>
    /// <param name="A_0">
    /// <c>true</c> if children to be cloned otherwise <c>false</c>.
    /// </param>
    /// <returns>Cloned node.</returns>
    public override Node CloneNode(bool A_0) {
        // A_0 is not read here; the copy depends only on the owning document and ᜅ().
        return OwnerDocument().ᜇ(ᜅ());
    }
}
