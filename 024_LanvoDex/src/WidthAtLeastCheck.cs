/// <summary>
/// Matches when the box's device width is no greater than the rule's length.
/// </summary>
internal class WidthAtLeastCheck : SizeRuleBase
{
    public WidthAtLeastCheck(CssTerm feature, CssTerm value) : base(feature, value)
    {
    }

    public override bool IsSatisfiedBy(LayoutBox box)
    {
        return this.GetValue().GetLength() >= box.GetDeviceSize().Width;
    }
}
