/// <summary>
/// Two color transforms driven by Parameter.Value: one adds it to the HSL lightness and keeps the
/// original alpha, the other keeps A, R and G and puts 255 times the value in the fourth component.
/// </summary>
internal class BrightnessFilter : TransformBase
{
	public override ArgbColor ShiftColor(ArgbColor color)
	{
		HslColor hsl = new HslColor(color);
		hsl.SetLightness(hsl.GetLightness() + base.Parameter.Value);
		return new ArgbColor(color.A, hsl.ToColor());
	}

	protected override TransformBase CreateCopy()
	{
		return new BrightnessFilter();
	}
}

internal class OpacityFilter : TransformBase
{
	public override ArgbColor ShiftColor(ArgbColor color)
	{
		// Value 0.5 passes 127.5 to ColorMath.ToByte.
		return new ArgbColor(color.A, color.R, color.G, ColorMath.ToByte(255d * base.Parameter.Value));
	}

	protected override TransformBase CreateCopy()
	{
		return new OpacityFilter();
	}
}
