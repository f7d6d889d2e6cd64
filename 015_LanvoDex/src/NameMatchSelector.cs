/*
 * Matches an element when IsApplicable accepts it and its tag name equals the selector name.
 */
using System;
using LanvoDex.General.Paper.Css.Parser;

internal class NameMatchSelector : SelectorBase
{
	public NameMatchSelector(CssToken token)
		: base(token)
	{
	}

	internal override bool Matches(MatchContext context)
	{
		ElementNode2 element = context.GetElement();
		if (IsApplicable(element, context))
		{
			// OrdinalIgnoreCase compares without culture rules, so any casing of the name matches.
			return element.GetTagName().Equals(GetSelectorName(), StringComparison.OrdinalIgnoreCase);
		}
		return false;
	}
}
