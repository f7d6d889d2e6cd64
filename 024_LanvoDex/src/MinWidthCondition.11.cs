/// <summary>
/// Condition that is met when the viewport is at most as wide as the value.
/// </summary>
internal class MinWidthCondition : WidthEqualCondition
{
	#region Implementation

	public MinWidthCondition(ComponentValue feature, ComponentValue value)
		: base(feature, value)
	{ }

	public override bool IsValid(LayoutContext context)
	{
		return GetLength().GetPixels() >= context.GetViewportSize().Width;
	}

	#endregion
}
