/*
 * Matches when the value from ᜀ().ᜇ() equals the Width of context.ᜁ(), overriding MatchesWidth.
 */
using System.Xml.Serialization;

class ExactWidthRule : RuleBase, IMatchable
{
	public ExactWidthRule(TokenReader first, TokenReader second) : base(first, second)
	{
	}

	public override bool MatchesWidth(ElementContext context)
	{
		return ᜀ().ᜇ() == context.ᜁ().Width;
	}
}
