/// <summary>
/// A rule whose Matches returns false for every context.
/// </summary>
internal class NeverMatchRule : RuleBase2
{
	public NeverMatchRule(TokenReader reader) : base(reader)
	{
	}

	internal override bool Matches(MatchContext context)
	{
		return false;
	}
}
