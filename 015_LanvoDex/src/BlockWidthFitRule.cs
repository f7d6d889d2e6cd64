/// <summary>
/// Matches a candidate whose content width is at least the length read from the rule's value.
/// </summary>
internal class BlockWidthFitRule : WidthRuleBase
{
	public BlockWidthFitRule(TokenReader first, TokenReader second) : base(first, second)
	{
	}

	public override bool MatchesWidth(Candidate candidate)
	{
		return GetValue().ReadLength() <= candidate.GetContentSize().Width;
	}
}
