/// <summary>
/// Matches only when the rule's length exactly equals the box's viewport width, compared with ==.
/// </summary>
internal class WidthEqualityCheck : ComparisonRuleBase, IElementMatcher
{
    public WidthEqualityCheck(CssTerm feature, CssTerm value) : base(feature, value)
    {
    }

    public override bool IsSatisfiedBy(LayoutBox box)
    {
        return this.GetValue().GetLength() == box.GetViewportSize().Width;
    }
}
