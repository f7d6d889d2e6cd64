/*
 * DOM node of fragment type that is bound to its owning document when it is built.
 */
using LanvoDex.General.Paper.Dom;
using System;
using System.Runtime.CompilerServices;

internal class DocumentFragmentNode : DomNode
{
	protected internal DocumentFragmentNode(DomDocument document)
	{
		// A fragment cannot exist without a document, so null is rejected.
		if (document == null)
		{
			throw new ArgumentException();
		}
		base.ᜈ(document);
	}

	[SpecialName]
	public override string GetNodeName()
	{
		return base.gmo().qbk;
	}

	[SpecialName]
	public override NodeType GetNodeType()
	{
		return NodeType.DocumentFragment;
	}

	public override DomNode CloneNode(bool deep)
	{
		// The deep flag is never read, and this method copies no children itself.
		DocumentFragmentNode fragment = this.gmo().ᜆ();
		return fragment;
	}
}
