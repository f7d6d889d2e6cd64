/// <summary>
/// Matches a target whose size width equals this node's numeric value.
/// </summary>
internal class WidthMatcher : LayoutNode, IAspectMatcher
{
	public WidthMatcher(TokenReader first, TokenReader second)
		: base(first, second)
	{
	}

	public override bool Matches(CssValue target)
	{
		// Exact equality, with no tolerance.
		return GetValue().ToNumber() == target.GetSize().Width;
	}
}
