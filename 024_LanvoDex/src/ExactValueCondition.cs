/// <summary>
/// Matches when the candidate's ᜄ().ᜂ() equals ᜀ(); construction throws if ᜀ() is negative, and a
/// zero ᜀ() instead matches any value above zero.
/// </summary>
internal class ExactValueCondition : ComparableBase, sprễ
{
	public ExactValueCondition(CssTokenReader name, CssTokenReader value)
		: base(name, value)
	{
		if (ᜀ() < 0)
		{
			throw new InvalidOperandException(value);
		}
	}

	public ExactValueCondition(CssTokenReader name)
		: base(name, 0)
	{
	}

	public override bool Matches(Candidate candidate)
	{
		if (ᜀ() == 0.0)
		{
			return candidate.ᜄ().ᜂ() > ᜀ();
		}
		return candidate.ᜄ().ᜂ() == ᜀ();
	}
}
