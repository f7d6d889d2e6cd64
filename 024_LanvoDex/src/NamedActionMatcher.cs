/*
 * Overrides MatchNamedAction: a name mismatch returns true at once; otherwise a single
 * HasAttribute check decides.
 */
using System;

internal class NamedActionMatcher : AttributeSelector
{
	public NamedActionMatcher(CssTokenReader reader)
		: base(reader)
	{
	}

	internal override bool MatchNamedAction(SelectorContext context)
	{
		if (!context.Element.Name.Equals(""))
		{
			return true;
		}
		return Selector.HasAttribute(context.Element, "");
	}
}
