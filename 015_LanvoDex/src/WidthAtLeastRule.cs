/// <summary>
/// Overrides the equality test, matching when the target's size width is at most the parsed value.
/// </summary>
internal class WidthAtLeastRule : WidthEqualRule
{
	public WidthAtLeastRule(TokenReader feature, TokenReader value) : base(feature, value)
	{
	}

	public override bool Matches(CssValue target)
	{
		return GetValue().ToNumber() >= target.GetSize().Width;
	}
}
