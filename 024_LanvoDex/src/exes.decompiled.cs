/// <summary>
/// Passes the color through a ColorConverter blended by the filter's parameter, keeping the
/// original color space; Create supplies fresh instances.
/// </summary>
internal class BlendFilter : ColorFilter
{
	public override ColorValue Apply(ColorValue color)
	{
		ColorConverter converter = new ColorConverter(color);
		converter.Blend(GetParameter().ToDouble());
		return new ColorValue(color.GetSpace(), converter.GetResult());
	}

	protected override ColorFilter Create()
	{
		return new BlendFilter();
	}
}
