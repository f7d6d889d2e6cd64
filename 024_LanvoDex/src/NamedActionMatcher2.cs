/*
 * Matches only when the context node's iuh() is exactly "Sound" and ivt finds no "S" on it.
 */
using System;

internal class NamedActionMatcher2 : RuleBase
{
	public NamedActionMatcher2(CssToken token) : base(token)
	{
	}

	internal override bool __n7902699be42c8a8e46fbbb45(MatchContext context)
	{
		if (!context.aivz().iuh().Equals("Sound"))
		{
			return false;
		}
		return !CssSelector.ivt(context.aivz(), "S");
	}
}
