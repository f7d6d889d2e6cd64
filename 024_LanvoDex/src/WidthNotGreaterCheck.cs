/// <summary>
/// Replaces the inherited equality test and matches when the viewport width is at least the rule's
/// length.
/// </summary>
internal class WidthNotGreaterCheck : WidthEqualityCheck
{
    public WidthNotGreaterCheck(CssTerm feature, CssTerm value) : base(feature, value)
    {
    }

    public override bool IsSatisfiedBy(LayoutBox box)
    {
        return this.GetValue().GetLength() <= box.GetViewportSize().Width;
    }
}
