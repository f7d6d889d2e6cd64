/// <summary>
/// Matches only when the condition's number exactly equals the viewport width, not the page width.
/// </summary>
internal class WidthEqualsOtherCondition : ComparisonCondition, IMatchCondition
{
    public WidthEqualsOtherCondition(CssToken left, CssToken right) : base(left, right)
    {
    }

    public override bool Matches(PageSetup pageSetup)
    {
        return GetValue().GetNumber() == pageSetup.ViewportSize().Width;
    }
}
