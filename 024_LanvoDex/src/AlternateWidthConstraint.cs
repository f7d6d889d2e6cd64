/// <summary>
/// Condition that is true when kzr().iwo() equals the Width obtained from context.wnh().
/// </summary>
internal class AlternateWidthConstraint : LayoutRule, ICondition
{
	public AlternateWidthConstraint(ComponentValue2 left, ComponentValue2 right) : base(left, right)
	{
	}

	public override bool __n5feceb66ffc86f38d952786c(ElementContext context)
	{
		return kzr().iwo() == context.wnh().Width;
	}
}
