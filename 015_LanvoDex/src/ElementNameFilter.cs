/*
 * Pseudo-class test that rejects elements without an element parent. It then walks the following
 * element siblings and fails as soon as one's GetBaseUri value equals this element's upper-case
 * tag name, ignoring case.
 */
using System;

internal class ElementNameFilter : PseudoClassSelector
{
	public ElementNameFilter(Token token)
		: base(token)
	{
	}

	internal override bool Matches(MatchContext context)
	{
		DomElement element = context.Element();
		// A root or detached element has no parent and never matches.
		if (element.GetParentNode() == null)
		{
			return false;
		}
		if (element.GetParentNode().GetNodeType() != LanvoDex.General.Paper.Dom.NodeType.Element)
		{
			return false;
		}
		string tagName = element.UpperTagName();
		// Only later siblings are scanned; earlier siblings never affect the result.
		for (DomElement sibling = element.NextElementSibling(); sibling != null; sibling = sibling.NextElementSibling())
		{
			if (sibling.GetBaseUri().Equals(tagName, StringComparison.OrdinalIgnoreCase))
			{
				return false;
			}
		}
		return true;
	}
}
