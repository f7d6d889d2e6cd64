/// <summary>
/// Holds when lkh().jgb() is greater than or equal to the width from context.xth().
/// </summary>
class WidthAtLeastCondition
	: WidthEqualCondition
{
	public WidthAtLeastCondition(CssValue left, CssValue right)
		: base(left, right)
	{
	}

	public override bool __n5feceb66ffc86f38d952786c(LayoutContext context)
	{
		return lkh().jgb() >= context.xth().Width;
	}
}
