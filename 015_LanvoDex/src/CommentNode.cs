/*
 * Comment node in the DOM. Its node name comes from the owner document's CommentName, and cloning
 * asks the owner document for a new comment node with the same text, whatever deep is.
 */
using LanvoDex.General.Paper.Dom;

internal class CommentNode : TextElement
{
    internal CommentNode(string data, DocumentNode nodeSettings)
        : base(data, nodeSettings)
    {
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override string NodeName()
    {
        return OwnerDocument().CommentName;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override NodeType Kind()
    {
        return NodeType.Comment;
    }

    public override DomNode CloneNode(bool deep)
    {
        return OwnerDocument().CreateCommentNode(GetText());
    }
}
