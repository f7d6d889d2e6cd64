/// <summary>
/// Replaces alpha with the parameter scaled by 255 and rounded, ignoring the old alpha; parameter
/// 0.2 gives 51.
/// </summary>
internal class AlphaTransform : ColorTransform
{
	public override ColorValue Apply(ColorValue color)
	{
		return new ColorValue(color.Red(), color.Green(), color.Blue(), MathUtil.Round(255.0 * this.GetParameter().GetValue()));
	}

	protected override ColorTransform Clone()
	{
		return new AlphaTransform();
	}
}
