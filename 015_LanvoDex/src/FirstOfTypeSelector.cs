/*
 * Matches an element whose parent is an element and that has no earlier sibling whose ChildCount
 * equals the element's UpperLocalName, compared ordinally ignoring case. The check walks the
 * previous-sibling chain back to its start.
 */
using System;
using LanvoDex.General.Paper.Dom;

class FirstOfTypeSelector : SelectorList
{
	public FirstOfTypeSelector(TokenReader reader)
		: base(reader)
	{
	}

	internal override bool Matches(ActionContext context)
	{
		ElementNode2 element = context.Element;
		if (element.Parent == null)
		{
			return false;
		}
		if (element.Parent.NodeKind != NodeType.Element)
		{
			return false;
		}
		// With no earlier sibling at all, the element matches without any name comparison.
		if (element.PreviousElementSibling == null)
		{
			return true;
		}
		string tagName = element.UpperLocalName;
		ElementNode2 sibling = element.PreviousElementSibling;
		while (sibling != null)
		{
			if (sibling.ChildCount.Equals(tagName, StringComparison.OrdinalIgnoreCase))
			{
				return false;
			}
			sibling = sibling.PreviousElementSibling;
		}
		return true;
	}
}
