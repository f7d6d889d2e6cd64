/// <summary>
/// Condition that is met when the viewport width equals the value.
/// </summary>
internal class WidthEqualCondition : WidthConditionBase, ICondition
{
	#region Implementation

	public WidthEqualCondition(ComponentValue feature, ComponentValue value)
		: base(feature, value)
	{ }

	public override bool IsValid(LayoutContext context)
	{
		return GetLength().GetPixels() == context.GetViewportSize().Width;
	}

	#endregion
}
