internal partial class AndCondition : sprḻ, IMediaFeature
{
	public AndCondition(IMediaFeature first, IMediaFeature second)
	{
		left = first;
		right = second;
	}

	public override bool MatchesAll(Candidate candidate)
	{
		if (left.Accepts(candidate))
		{
			return right.Accepts(candidate);
		}
		return false;
	}

	public override string ToString()
	{
		return left?.ToString() + " AND " + right;
	}
}
