/*
 * Matches the context node only when iiu() is an element and no node along the
 * __n7902699be42c8a8e46fbbb45 chain has an ijc() equal to the node's qzv(), ignoring case.
 */
using System;
using LanvoDex.General.Paper.Dom;

internal class AncestorNameMatcher : NodeMatcher
{
	public AncestorNameMatcher(CssToken token) : base(token)
	{
	}
	internal override bool MatchesNodeName(SearchContext context)
	{
		DomNode node = context.afst();
		if (node.iiu() == null)
		{
			return false;
		}
		if (node.iiu().__n6c658ee83fb7e812482494f3() != NodeType.Element)
		{
			return false;
		}
		if (node.__n7902699be42c8a8e46fbbb45() == null)
		{
			return true;
		}
		string name = node.qzv();
		DomNode sibling = node.__n7902699be42c8a8e46fbbb45();
		// Follows the chain to its null end, and the first case-insensitive match rejects; for
		// example "DIV" against "div" returns false.
		while (sibling != null)
		{
			if (sibling.ijc().Equals(name, StringComparison.OrdinalIgnoreCase))
			{
				return false;
			}
			sibling = sibling.__n7902699be42c8a8e46fbbb45();
		}
		return true;
	}
}
