/// <summary>
/// Multiplies a color's brightness by the parameter's value through ColorComponents, then rebuilds
/// the color from those components with its original alpha.
/// </summary>
internal class BrightnessFilter : ColorFilter
{
	public override ArgbColor Apply(ArgbColor A_0)
	{
		ColorComponents components = new ColorComponents(A_0);
		components.SetBrightness(components.GetBrightness() * GetParameter().GetValue());
		return new ArgbColor(A_0.GetAlpha(), components.ToRgb());
	}

	protected override ColorFilter Create()
	{
		return new BrightnessFilter();
	}
}
