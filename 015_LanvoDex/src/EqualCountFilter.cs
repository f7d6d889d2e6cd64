/// <summary>
/// Matches a candidate whose counter equals the target; a negative parsed target throws, and a
/// target of 0 (the one-reader default) matches any positive counter.
/// </summary>
internal class EqualCountFilter : ComparisonBase, IMediaFeature
{
	public EqualCountFilter(TokenReader A_0, TokenReader A_1) : base(A_0, A_1)
	{
		if (GetTarget() < 0)
		{
			throw new CssParseException(A_1);
		}
	}

	public EqualCountFilter(TokenReader A_0) : base(A_0, 0)
	{
	}

	public override bool Matches(Candidate A_0)
	{
		if (GetTarget() == 0)
		{
			return A_0.GetCounter().Value() > GetTarget();
		}
		return A_0.GetCounter().Value() == GetTarget();
	}
}
