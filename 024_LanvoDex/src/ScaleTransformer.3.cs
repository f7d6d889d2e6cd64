/// <summary>
/// Scales red, green and blue by the settings factor on a unit scale and clamps each result to 0 to
/// 1 before converting back, leaving alpha unchanged; factor 2 takes a component at 0.5 to 1.
/// </summary>
internal class ScaleTransformer : ColorTransformBase
{
	public ScaleTransformer()
	{
	}

	public ScaleTransformer(TransformSettings settings)
	{
		SetSettings(settings);
	}

	public override ColorValue Transform(ColorValue color)
	{
		int red = ScaleComponent(color.GetRed());
		int green = ScaleComponent(color.GetGreen());
		int blue = ScaleComponent(color.GetBlue());
		return new ColorValue(color.GetAlpha(), red, green, blue);
	}

	private int ScaleComponent(int component)
	{
		double value = NumberUtil.ToUnit(component);
		value *= GetSettings().GetFactor();
		return NumberUtil.FromUnit(AngleConverter.Clamp(value, 0.0, 1.0));
	}

	protected override ColorTransformBase CreateInstance()
	{
		return new ScaleTransformer();
	}
}
