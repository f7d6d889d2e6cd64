/// <summary>
/// Converts the color to HSL, passes Angle().Sine() divided by 360 to afuv, and rebuilds an ARGB
/// color with the original alpha; Clone carries the angle into a new filter.
/// </summary>
internal class RotateFilter : RenderStepBase, ColorModifier
{
	private Angle angle;

	[System.Runtime.CompilerServices.SpecialName]
	public Angle Angle()
	{
		return angle;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void Angle(Angle value)
	{
		angle = value;
	}

	public override ArgbColor Modify(ArgbColor color)
	{
		HslColor hsl = new HslColor(color);
		double num = Angle().Sine() / 360.0;
		hsl.afuv(num);
		return new ArgbColor(color.Alpha, hsl.ToRgb());
	}

	public override ColorModifier Clone()
	{
		RotateFilter filter = new RotateFilter();
		filter.Angle(Angle());
		return filter;
	}
}
