/// <summary>
/// Matches when lhu().jds() is at most context.xqy().Width; it reuses the base constructor and
/// changes only the comparison.
/// </summary>
internal class WidthAtMostMatcher : WidthEqualsMatcher
{
    public WidthAtMostMatcher(CssToken feature, CssToken value) : base(feature, value)
    {
    }

    public override bool __n5feceb66ffc86f38d952786c(LayoutContext2 context)
    {
        return lhu().jds() <= context.xqy().Width;
    }
}
