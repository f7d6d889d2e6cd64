/// <summary>
/// Multiplies alpha by the parameter and rounds, keeping red, green and blue; alpha 200 with
/// parameter 0.5 gives 100.
/// </summary>
internal class AlphaScaleTransform : ColorTransform
{
	public override ColorValue Apply(ColorValue color)
	{
		return new ColorValue(color.Red(), color.Green(), color.Blue(), MathUtil.Round((double)color.Alpha() * this.GetParameter().GetValue()));
	}

	protected override ColorTransform Clone()
	{
		return new AlphaScaleTransform();
	}
}
