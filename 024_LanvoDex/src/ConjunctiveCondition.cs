/// <summary>
/// Matches only when both children match; &amp; evaluates both even if the first fails, and
/// Describe joins their text with no separator.
/// </summary>
internal class ConjunctiveCondition : BooleanCondition
{
	public ConjunctiveCondition(CssNode left, CssNode right)
		: base(left, right)
	{
	}

	internal override bool Matches(Candidate candidate)
	{
		return ᜃ().ᜁ(candidate) &
			ᜂ().ᜁ(candidate);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override string Describe()
	{
		return string.Concat(ᜃ().ToString(), ᜂ().ToString());
	}
}
