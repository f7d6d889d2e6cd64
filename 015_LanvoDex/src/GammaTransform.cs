/// <summary>
/// Adjusts red, green and blue in linear light: each component is linearised, then a positive
/// thickness s maps it to c*s + (1-s), pulling it toward 1, while s of zero or below maps it to
/// c*(1+s); alpha is kept.
/// </summary>
internal class GammaTransform : ThickPathBase
{
	public GammaTransform() { ; }

	public GammaTransform(ScaledValue thickness)
	{
		SetThickness(thickness);
	}

	public override ArgbColor Modify(ArgbColor color)
	{
		int red = ModifyComponent( color.Red );
		int green = ModifyComponent( color.Green );
		int blue = ModifyComponent( color.Blue );

		return new ArgbColor(color.Alpha, red, green, blue);
	}

	private int ModifyComponent(int component)
	{
		double converted = GammaCorrection.ToLinearComponent(component);

		double scale = GetThickness().Value();

		if (scale > 0)
		{
			converted = converted * scale + (1 - scale);
		}
		else
		{
			converted *= 1 + scale;
		}

		return GammaCorrection.ToGammaByte(converted);
	}

	protected override ThickPathBase CreateInstance()
	{
		return new GammaTransform();
	}
}
