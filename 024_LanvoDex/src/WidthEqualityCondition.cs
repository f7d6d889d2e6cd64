/// <summary>
/// Matches a layout box only when its width exactly equals the value from ᜀ.
/// </summary>
internal class WidthEqualityCondition : CssComparison, ICssCondition
{
    public WidthEqualityCondition(sprῇ left, sprῇ right) : base(left, right)
    {
    }

    public override bool MatchesWidth(LayoutBox box)
    {
        return ᜀ().ᜇ() == box.ᜆ().Width;
    }
}
