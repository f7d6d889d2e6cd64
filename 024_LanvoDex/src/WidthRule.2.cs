/// <summary>
/// Matches when the reference width exactly equals the subject's own bounds width.
/// </summary>
internal class WidthRule : LayoutRule, ILayoutRule
{
	public WidthRule(RuleContext first, RuleContext second)
		: base(first, second)
	{
	}

	public override bool MatchesOppositeWidth(RuleSubject subject)
	{
		return Reference().Width() == subject.Bounds().Width;
	}
}
