/*
 * Models a comment node whose name comes from its owning document, which also creates its clones.
 */
using System.Runtime.CompilerServices;
using LanvoDex.General.Paper.Dom;

internal class CommentNode : DomNodeBase
{
	internal CommentNode(string A_0, DocumentContext2 A_1)
	: base(A_0, A_1)
	{
	}

	[SpecialName]
	public override string NodeName()
	{
		return OwnerDocument().CommentNodeName;
	}

	[SpecialName]
	public override NodeType NodeKind()
	{
		return NodeType.Comment;
	}

	public override NodeReference CloneNode(bool A_0)
	{
		// Clones are built from this node's current value.
		return OwnerDocument().CreateComment(Value());
	}
}
