/// <summary>
/// Matches an element when its size width exactly equals the width of the first slot passed to the
/// base rule.
/// </summary>
internal class FirstSlotSizeWidthCheck : SlotPairRule, IWidthRule
{
    public FirstSlotSizeWidthCheck(Slot first, Slot second) : base(first, second)
	{
	}

	public override bool MatchesFirstWidth(PageElement element)
	{
		return GetFirst().GetWidth() == element.GetSize().Width;
	}
}
