/// <summary>
/// Matches an element when the width of its bounds exactly equals the width of the first slot from
/// the base pair.
/// </summary>
internal class FirstSlotWidthCheck : SlotPairRule, IWidthRule
{
    public FirstSlotWidthCheck(Slot first, Slot second) : base(first, second)
	{
	}

	public override bool MatchesFirstWidth(PageElement element)
	{
		return GetFirst().GetWidth() == element.GetBounds().Width;
	}
}
