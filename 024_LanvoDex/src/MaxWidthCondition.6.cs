/// <summary>
///     Width condition that matches only when the compared width
///     reaches or exceeds the value of this instance.
/// </summary>
internal class MaxWidthCondition : ExactWidthCondition
{
    public MaxWidthCondition(ComponentValue feature, ComponentValue value)
        : base(feature, value)
    {
    }

    public override bool __n5feceb66ffc86f38d952786c(LayoutContext context)
    {
	    return lav().ixq() <= context.wtp().Width;
    }
}
