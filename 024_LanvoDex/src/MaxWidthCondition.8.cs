/// <summary>
/// Condition that is met when the viewport is at least as wide as the value.
/// </summary>
internal class MaxWidthCondition : WidthEqualCondition
{
	#region Implementation

	public MaxWidthCondition(ComponentValue feature, ComponentValue value)
		: base(feature, value)
	{ }

	public override bool IsValid(LayoutContext context)
	{
		return GetLength().GetPixels() <= context.GetViewportSize().Width;
	}

	#endregion
}
