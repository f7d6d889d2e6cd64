/// <summary>
/// Condition that compares the value with the device size.
/// </summary>
internal class MinHeightCondition : HeightConditionBase
{
	#region Implementation

	public MinHeightCondition(ComponentValue feature, ComponentValue value)
		: base(feature, value)
	{ }

	public override bool IsValid(LayoutContext context)
	{
		return GetLength().GetPixels() >= context.GetDeviceSize().Width;
	}

	#endregion
}
