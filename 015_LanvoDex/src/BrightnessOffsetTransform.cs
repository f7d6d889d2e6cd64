/// <summary>
/// Adds the parameter value to a colour's current brightness through ColorAdjuster, then rebuilds
/// the colour while keeping the input's original alpha.
/// </summary>
internal class BrightnessOffsetTransform : ColorTransformBase
{
	public BrightnessOffsetTransform()
	{
	}

	public override ArgbColor Apply(ArgbColor color)
	{
		ColorAdjuster adjuster = new ColorAdjuster(color);
		adjuster.SetBrightness(adjuster.Brightness() + Parameter().Value());
		return new ArgbColor(color.Alpha(), adjuster.ToColor());
	}

	protected override ColorTransformBase CreateInstance()
	{
		return new BrightnessOffsetTransform();
	}
}
