/*
 * Matches when the value from ᜀ().ᜇ() equals the Width of context.ᜆ(), overriding
 * MatchesAlternateWidth.
 */
using System.Xml.Serialization;

class AlternateWidthRule : RuleBase, IMatchable
{
	public AlternateWidthRule(TokenReader first, TokenReader second):base(first, second)
	{
	}

	public override bool MatchesAlternateWidth(ElementContext context)
	{
		return ᜀ().ᜇ() == context.ᜆ().Width;
	}
}
