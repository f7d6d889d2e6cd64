/*
 * A DOM comment node that reuses the text-node storage, names itself with the document's comment
 * name and reports the Comment node type.
 */
using LanvoDex.General.Paper.Dom;

internal class CommentNode : TextNodeBase
{
    internal CommentNode(string data, DocumentContext document)
        : base(data, document)
    {
    }

    public override string TagName
    {
        get { return OwnerDocument.CommentName; }
    }

    public override NodeType NodeType
    {
        get { return NodeType.Comment; }
    }

    public override DomNode CloneNode(bool deep)
    {
        // A comment holds only text, so deep and shallow copies are the same; the owning document
        // builds the copy.
        return OwnerDocument.CreateComment(GetText());
    }
}
