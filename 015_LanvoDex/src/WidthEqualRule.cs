/// <summary>
/// Matches only when the parsed value exactly equals the target's size width; two subclasses
/// replace this test.
/// </summary>
internal class WidthEqualRule : LayoutNode, IAspectMatcher
{
	public WidthEqualRule(TokenReader feature, TokenReader value) : base(feature, value)
	{
	}

	public override bool Matches(CssValue target)
	{
		return GetValue().ToNumber() == target.GetSize().Width;
	}
}
