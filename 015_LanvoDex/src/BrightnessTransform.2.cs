/// <summary>
/// Replaces a colour's brightness with the parameter value itself, ignoring the current brightness,
/// and keeps the input alpha when rebuilding the colour.
/// </summary>
internal class BrightnessTransform : ColorTransformBase
{
	public BrightnessTransform()
	{
	}

	public override ArgbColor Apply(ArgbColor color)
	{
		ColorAdjuster adjuster = new ColorAdjuster(color);
		adjuster.SetBrightness(Parameter().Value());
		return new ArgbColor(color.Alpha(), adjuster.ToColor());
	}

	protected override ColorTransformBase CreateInstance()
	{
		return new BrightnessTransform();
	}
}
