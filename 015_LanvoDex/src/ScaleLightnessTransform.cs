/// <summary>
/// Multiplies a colour's lightness by the parameter through ColorAdjuster, so 0.5 halves it, and
/// rebuilds the colour with the input's alpha.
/// </summary>
internal class ScaleLightnessTransform : ColorTransformBase
{
	public ScaleLightnessTransform()
	{
	}

	public override ArgbColor Apply(ArgbColor color)
	{
		ColorAdjuster adjuster = new ColorAdjuster(color);
		adjuster.SetLightness(adjuster.Lightness() * Parameter().Value());
		return new ArgbColor(color.Alpha(), adjuster.ToColor());
	}

	protected override ColorTransformBase CreateInstance()
	{
		return new ScaleLightnessTransform();
	}
}
