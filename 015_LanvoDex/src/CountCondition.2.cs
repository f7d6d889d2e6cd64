internal class CountCondition : ComparisonBase, IMediaFeature
{
	public CountCondition(TokenReader name, TokenReader value)
		: base(name, value)
	{
		if (ᜀ() < 0)
		{
			throw new CssParseException(value);
		}
	}

	public CountCondition(TokenReader name)
		: base(name, 0)
	{
	}

	public override bool MatchesCount(Candidate candidate)
	{
		if (ᜀ() == 0)
		{
			return candidate.ᜄ().ᜁ() > ᜀ();
		}
		return candidate.ᜄ().ᜁ() == ᜀ();
	}
}
