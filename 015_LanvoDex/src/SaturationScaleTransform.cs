/// <summary>
/// Multiplies a colour's saturation by the parameter through ColorAdjuster and rebuilds the colour
/// with the input's alpha; a parameter of 0 sets saturation to zero.
/// </summary>
internal class SaturationScaleTransform : ColorTransformBase
{
	public SaturationScaleTransform()
	{
	}

	public override ArgbColor Apply(ArgbColor color)
	{
		ColorAdjuster adjuster = new ColorAdjuster(color);
		adjuster.SetSaturation(adjuster.Saturation() * Parameter().Value());
		return new ArgbColor(color.Alpha(), adjuster.ToColor());
	}

	protected override ColorTransformBase CreateInstance()
	{
		return new SaturationScaleTransform();
	}
}
