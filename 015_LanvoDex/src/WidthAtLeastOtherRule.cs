/// <summary>
/// Matches when the target's view-size width is at most this rule's numeric value.
/// </summary>
internal class WidthAtLeastOtherRule : WidthMatcher
{
	public WidthAtLeastOtherRule(TokenReader feature, TokenReader value) : base(feature, value)
	{
	}

	public override bool MatchesWidth(CssValue target)
	{
		return GetValue().ToNumber() >= target.GetViewSize().Width;
	}
}
