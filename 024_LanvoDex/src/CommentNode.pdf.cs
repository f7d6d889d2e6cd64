/*
 * Represents a comment node owned by a Document3, with its data handed to NodeBase2; it reports
 * NodeType.Comment and answers its two other overrides through the iuf() object.
 */
using LanvoDex.General.Paper.Dom.Impl;
using LanvoDex.General.Paper.Dom;
using System.Runtime.CompilerServices;

	internal class CommentNode : NodeBase2
	{
		internal CommentNode(string data, Document3 ownerDocument)
			: base(data, ownerDocument)
		{
		}

		[SpecialName]
		public override string __nb1556dea32e9d0cdbfed038f()
		{
			return iuf().airr;
		}

		[SpecialName]
		public override LanvoDex.General.Paper.Dom.NodeType NodeType()
		{
			return LanvoDex.General.Paper.Dom.NodeType.Comment;
		}

		public override ContextNode __nb1556dea32e9d0cdbfed038f(bool deep)
		{
			return iuf().aisq(__n2ac878b0e2180616993b4b6a());
		}
	}
