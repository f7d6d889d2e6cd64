/// <summary>
/// Replaces the green channel with the parameter scaled by 255 and rounded, keeping red, blue and
/// alpha unchanged.
/// </summary>
internal class OpacityTransform : ColorTransform
{
	public override ColorValue Apply(ColorValue color)
	{
		return new ColorValue(color.Red(), MathUtil.Round(255.0 * this.GetParameter().GetValue()), color.Blue(), color.Alpha());
	}

	protected override ColorTransform Clone()
	{
		return new OpacityTransform();
	}
}
