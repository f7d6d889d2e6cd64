/// <summary>
/// Matches a candidate whose device width is at least the length read from the rule's value.
/// </summary>
internal class WidthFitRule : LayoutRuleBase
{
	public WidthFitRule(TokenReader first, TokenReader second) : base(first, second)
	{
	}

	public override bool IsWidthEqual(Candidate candidate)
	{
		return GetValue().ReadLength() <= candidate.GetDeviceSize().Width;
	}
}
