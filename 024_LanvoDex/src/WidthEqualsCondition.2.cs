/// <summary>
/// Matches only when the condition's number exactly equals the width of the page size.
/// </summary>
internal class WidthEqualsCondition : ComparisonCondition, IMatchCondition
{
    public WidthEqualsCondition(CssToken left, CssToken right) : base(left, right)
    {
    }

    public override bool Matches(PageSetup pageSetup)
    {
        return GetValue().GetNumber() == pageSetup.PageSize().Width;
    }
}
