/// <summary>
/// Matches a candidate when the width from GetOperand exactly equals the width of the candidate's
/// alternate size.
/// </summary>
internal class AlternateWidthMatcher : MatcherBase, IWidthMatcher
{
	public AlternateWidthMatcher(WidthOperand first, WidthOperand second)
		: base(first, second)
	{
	}

	public override bool HasMatchingWidth(WidthCandidate candidate)
	{
		return this.GetOperand().GetWidth() == candidate.GetAlternateSize().Width;
	}
}
