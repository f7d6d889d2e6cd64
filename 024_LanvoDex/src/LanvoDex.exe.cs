/// <summary>
/// Builds a colour whose red, green and blue are each scaled by the source's factor and bounded to
/// 0–1 in unit form, while alpha is copied unchanged.
/// </summary>
internal class BrightnessProcessor : ColorProcessor
{
	public BrightnessProcessor()
	{
	}

	public BrightnessProcessor(AdjustmentSource paramSource)
	{
		SetSource(paramSource);
	}

	public override ArgbColor Process(ArgbColor paramColor)
	{
		int red = ScaleComponent(paramColor.GetRed());
		int green = ScaleComponent(paramColor.GetGreen());
		int blue = ScaleComponent(paramColor.GetBlue());
		ArgbColor varColor = new ArgbColor(paramColor.GetAlpha(), red, green, blue);
		return varColor;
	}

	private int ScaleComponent(int paramint)
	{
		double varDouble = ValueConverter.ToUnit(paramint);
		varDouble *= GetSource().GetFactor();
		// With factor 1.5, a unit value 0.8 becomes 1.2 before the 0 and 1 bounds apply.
		return ValueConverter.FromUnit(AngleHelper.Clamp(varDouble, 0d, 1d));
	}

	protected override ColorProcessor CreateNew()
	{
		// This instance has no source set.
		return new BrightnessProcessor();
	}
}
