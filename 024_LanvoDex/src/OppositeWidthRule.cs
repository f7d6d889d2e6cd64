/// <summary>
/// Matches when the reference width exactly equals the subject's opposite-bounds width.
/// </summary>
internal class OppositeWidthRule : LayoutRule, ILayoutRule
{
	public OppositeWidthRule(RuleContext first, RuleContext second)
		: base(first, second)
	{
	}

	public override bool MatchesOppositeWidth(RuleSubject subject)
	{
		return Reference().Width() == subject.OppositeBounds().Width;
	}
}
