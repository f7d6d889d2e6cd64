/// <summary>
/// Rebuilds a colour from the input's channels in order, raising the Blue() value by the transform
/// parameter scaled to 255 and rounded.
/// </summary>
internal class AlphaAdjustTransform : ColorTransformBase
{
	public AlphaAdjustTransform()
	{
	}

	public override ArgbColor Apply(ArgbColor color)
	{
		// For example, a parameter of 0.2 gives 255 × 0.2 = 51, so 51 is added.
		return new ArgbColor(color.Alpha(), color.Red(), color.Green(), color.Blue() + MathUtil.Round(255.0 * Parameter().Value()));
	}

	protected override ColorTransformBase CreateInstance()
	{
		return new AlphaAdjustTransform();
	}
}
