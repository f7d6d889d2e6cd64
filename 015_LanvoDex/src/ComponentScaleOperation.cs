/// <summary>
/// Returns a colour whose second component is that component times the parameter value, rounded,
/// with the other three components unchanged.
/// </summary>
internal class ComponentScaleOperation : ColorOperation
{
	public override ColorValue Transform(ColorValue color)
	{
		return new ColorValue(color.First(), AngleMath.Round((color.Second() * Parameter().Value())), color.Third(), color.Fourth());
	}

	protected override ColorOperation CreateInstance()
	{
		return new ComponentScaleOperation();
	}
}
