/// <summary>
/// Replaces the third component with 255 times the parameter value, rounded, and keeps the other
/// three components.
/// </summary>
internal class AlphaScaleOperation : ColorOperation
{
	public override ColorValue Transform(ColorValue color)
	{
		return new ColorValue(color.First(), color.Second(), AngleMath.Round(255d * Parameter().Value()), color.Fourth());
	}

	protected override ColorOperation CreateInstance()
	{
		return new AlphaScaleOperation();
	}
}
