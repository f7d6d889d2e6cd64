/*
 * Matches an element that is the only child of its parent whose node name equals its szl() value,
 * ignoring case.
 */
using System;
using LanvoDex.General.Paper.Css.Model;

internal class OnlyOfTypeSelector : AttributeSelector
{
	public OnlyOfTypeSelector(CssTokenReader token) : base(token)
	{
	}

	internal override bool Matches(SelectorContext context)
	{
		if (context.Element().GetParentNode() == null)
		{
			return false;
		}
		string anyString = context.Element().szl();
		DomNode sibling = context.Element().GetParentNode().GetLastChild();
		int num = 0;
		do
		{
			if (sibling.GetNodeName().Equals(anyString, StringComparison.OrdinalIgnoreCase))
			{
				num++;
			}
			// Counting stops early once more than two matches are seen, since the result can no
			// longer be one.
			if (num > 2)
			{
				break;
			}
			sibling = sibling.GetPreviousSibling();
		}
		while (sibling != null);
		return num == 1;
	}
}
