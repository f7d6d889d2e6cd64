/*
 * Media feature condition whose value must be 0 or 1. With 1 it matches when the context reports
 * the feature as matching, and with 0 when it does not; omitting the value defaults to 1.
 */
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class NegatedMatcher : CountComparisonBase, IMediaQueryExpression
{
	public NegatedMatcher(TokenReader name, TokenReader value)
		: base(name, value)
	{
		if (GetValue() != 0 && GetValue() != 1)
		{
			throw new CssParseException(value);
		}
	}

	public NegatedMatcher(TokenReader name)
		: base(name, 1)
	{
	}

	public override bool Matches(MediaContext context)
	{
		if (GetValue() == 1)
		{
			return context.MatchesFeature();
		}
		if (GetValue() == 0)
		{
			return !context.MatchesFeature();
		}
		return false;
	}
}
