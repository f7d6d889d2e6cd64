/// <summary>
/// Matches when the candidate's ᜄ().ᜂ() is at least ᜀ(); construction throws
/// InvalidOperandException if ᜀ() is negative.
/// </summary>
internal class MinimumValueCondition : ComparableBase, sprễ
{
	public MinimumValueCondition(CssTokenReader name, CssTokenReader value)
		: base(name, value)
	{
		if (ᜀ() < 0)
		{
			throw new InvalidOperandException(value);
		}
	}

	public override bool Matches(Candidate candidate)
	{
		return candidate.ᜄ().ᜂ() >= ᜀ();
	}
}
