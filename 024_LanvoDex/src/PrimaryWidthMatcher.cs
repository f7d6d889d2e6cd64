/// <summary>
/// Matches a candidate when the width from GetOperand exactly equals the width of the candidate's
/// primary size.
/// </summary>
internal class PrimaryWidthMatcher : MatcherBase, IWidthMatcher
{
	public PrimaryWidthMatcher(WidthOperand first, WidthOperand second)
		: base(first, second)
	{
	}

	public override bool HasMatchingWidth(WidthCandidate candidate)
	{
		return this.GetOperand().GetWidth() == candidate.GetPrimarySize().Width;
	}
}
