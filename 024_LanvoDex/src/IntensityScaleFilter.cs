/// <summary>
/// Multiplies a color's intensity, as ColorChannel computes it, by the source's value and rebuilds
/// the color with its original alpha.
/// </summary>
internal class IntensityScaleFilter : ColorFilter
{
	protected override ColorFilter Create()
	{
		return new IntensityScaleFilter();
	}

	public override ColorValue Apply(ColorValue A_0)
	{
		ColorChannel ƈ = new ColorChannel(A_0);
		double num = ƈ.GetIntensity() * GetSource().GetValue();
		ƈ.SetIntensity(num);
		return new ColorValue(A_0.GetAlpha(), ƈ.ToColor());
	}
}
