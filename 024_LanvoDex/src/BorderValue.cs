/// <summary>
/// Two matchers that test lhu().jds() against a Width from LayoutContext2: the first requires
/// equality with context.xqy().Width, the second requires it to be at least context.xqx().Width.
/// </summary>
internal class WidthEqualsMatcher : WidthMatcherBase, IMatchCondition
{
    public WidthEqualsMatcher(CssToken feature, CssToken value)
        : base(feature, value)
    {
    }

    public override bool __n5feceb66ffc86f38d952786c(LayoutContext2 context)
    {
        return lhu().jds() == context.xqy().Width;
    }
}

internal class HeightAtLeastMatcher : WidthBoundBase 
{
    public HeightAtLeastMatcher(CssToken feature, CssToken value)
        : base(feature, value)
    {
    }

    public override bool __n5feceb66ffc86f38d952786c(LayoutContext2 context)
    {
        return lhu().jds() >= context.xqx().Width;
    }
}
